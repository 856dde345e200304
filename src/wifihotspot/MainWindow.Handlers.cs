/*
 * Handlers for the main window: ScanNetworks runs the command text stored in a settings entry
 * through RunProcessOutput, splits its output into lines and turns fixed-position lines into
 * Mynetwrokclass entries appended to the networks collection. RefreshNetworkClick empties that
 * collection before calling it, so a rescan replaces old results. Hover handlers switch the cursor
 * to a hand and back to an arrow. The other handlers toggle the advanced options panel, show tray
 * balloon tips, flip a start-with-Windows registry value, open web pages and hide the tray icon
 * when the window closes.
 */
using MahApps.Metro;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace wifihotspot
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private void ScanNetworks()
        {
            // The output is split on '\n' only, so each line keeps any trailing '\r', which the
            // field parsing below strips.
            string output = RunProcessOutput(Properties.Settings.Default.netsh_wlan_show_network_mode_bssid);
            string[] lines = output.Split('\n');
            int cnt = 0;
            int count = lines.Count();
            // With fewer than seven lines nothing is parsed, and the loop condition below also
            // needs eight lines in hand before it reads a block.
            if (7 <= count)
            {
                // Assumes each network block is exactly eight lines long and starts with an SSID
                // line. Any other block length shifts the stride, so later blocks fail the SSID
                // check and are skipped. A last block with fewer than eight lines is not read.
                for (int i = 0; i + 7 < count; i += 8)
                {
                    string firstLine = lines[i];
                    string[] firstLineFields = firstLine.Split(':');
                    // The text before the first ':' must be exactly "SSID": the comparison is
                    // case-sensitive and untrimmed, so a space before the colon makes the block
                    // fail to match.
                    if (String.Compare(firstLineFields[0], "SSID") == 0)
                    {
                        cnt++;
                        string ssidLine = lines[i + 0];
                        // Takes the text between the first and second ':', cuts it at '\r' and
                        // trims it; a value that itself contains ':' keeps only its part before
                        // that colon.
                        string ssidField = ssidLine.Split(':')[1];
                        string ssid = ssidField.Split('\r')[0].Trim();
                        // Offsets within the block are fixed: authentication at +1, signal at +4,
                        // radio type at +5, BSSID at +6 and channel at +7; lines +2 and +3 are not
                        // read.
                        string authLine = lines[i + 1];
                        string authField = authLine.Split(':')[1];
                        string auth = authField.Split('\r')[0].Trim();
                        string bssidLine = lines[i + 6];
                        // Splitting on single spaces keeps an empty string for every extra space
                        // in a run, so the indices count those too. Words 12 to 17 are taken and
                        // rejoined with single spaces, so words "a" through "f" give "a b c d e
                        // f". A line with fewer words throws IndexOutOfRangeException, which is
                        // not caught here.
                        string[] bssidWords = bssidLine.Split(new[] { ' ' });
                        string[] bssidParts = new string[11];
                        bssidParts[0] = bssidWords[12].Trim();
                        bssidParts[1] = " ";
                        bssidParts[2] = bssidWords[13].Trim();
                        bssidParts[3] = " ";
                        bssidParts[4] = bssidWords[14].Trim();
                        bssidParts[5] = " ";
                        bssidParts[6] = bssidWords[15].Trim();
                        bssidParts[7] = " ";
                        bssidParts[8] = bssidWords[16].Trim();
                        bssidParts[9] = " ";
                        bssidParts[10] = bssidWords[17].Trim();
                        string bssid = string.Concat(bssidParts);
                        string signalLine = lines[i + 4];
                        // The fifth space-separated token is the signal value, and for the radio
                        // line below the sixth; each is cut at '\r' and trimmed.
                        string signalField = signalLine.Split(new[] { ' ' })[4];
                        string signal = signalField.Split('\r')[0].Trim();
                        string radioLine = lines[i + 5];
                        string radioField = radioLine.Split(new[] { ' ' })[5];
                        string radio = radioField.Split('\r')[0].Trim();
                        string channelLine = lines[i + 7];
                        // The channel line is split on ':' and its fifth piece is used, so that
                        // line must hold at least four colons.
                        string channelField = channelLine.Split(new[] { ':' })[4];
                        string channel = channelField.Split('\r')[0].Trim();
                        // Each matching block appends one entry; nothing here clears the
                        // collection, so repeated calls add duplicates unless the caller empties
                        // it first.
                        networks.Add(new Mynetwrokclass { ssid = ssid, auth = auth, bssid = bssid, signal = signal, radio = radio, channel = channel });
                    }
                }
            }
        }
        private void RefreshNetworkClick(object sender, RoutedEventArgs e)
        {
            // The count is read once and each pass removes the first item, so the loop leaves the
            // collection empty before the rescan.
            for (int i = networks.Count, count = 0; count < i; ++count)
            {
                networks.RemoveAt(0);
            }
            ScanNetworks();
        }
        private void TextBlock_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        private void Button_startstop_MouseEnter(object sender, MouseEventArgs e)
        {
            // Saves the current cursor in busyCursor, then shows the hand while the pointer is
            // over the button.
            busyCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void Button_startstop_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void chk_hide_MouseEnter(object sender, MouseEventArgs e)
        {
            busyCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void chk_hide_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void hide_tools_MouseEnter(object sender, MouseEventArgs e)
        {
            busyCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void hide_tools_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }
        private void bootstart_MouseEnter(object sender, MouseEventArgs e)
        {
            busyCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void bootstart_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void safemode_chkbox_MouseEnter(object sender, MouseEventArgs e)
        {
            busyCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void safemode_chkbox_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The arrow in the header follows the panel: down when it is hidden, up when it is shown.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            DetailsGrid.Visibility = System.Windows.Visibility.Collapsed;
            DetailsExpander.Header = "Advanced Options ⇓";
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            DetailsGrid.Visibility = System.Windows.Visibility.Visible;
            DetailsExpander.Header = "Advanced Options ⇑";
        }

        private void safemode_chkbox_Checked(object sender, RoutedEventArgs e)
        {
            // Only a notice is shown; this handler changes no other state.
            trayIcon.ShowBalloonTip(2556, "Information", "Safe Mode Activated..", System.Windows.Forms.ToolTipIcon.None);
        }

        private void safemode_chkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            trayIcon.ShowBalloonTip(3489, "Information", "Safe Mode Deactivated.", System.Windows.Forms.ToolTipIcon.None);
        }

        private void speed_rec_button_MouseEnter(object sender, MouseEventArgs e)
        {
            busyCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void speed_rec_button_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }
        private void hide_tools_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the same panel and header as the expander handlers, but reads the grid's
            // current visibility rather than the expander's state.
            if (DetailsGrid.Visibility == System.Windows.Visibility.Visible)
            {
                DetailsGrid.Visibility = System.Windows.Visibility.Collapsed;
                DetailsExpander.Header = "Advanced Options ⇓";
            }
            else
            {
                DetailsGrid.Visibility = System.Windows.Visibility.Visible;
                DetailsExpander.Header = "Advanced Options ⇑";
            }
        }

        /// <summary>
        /// Unlike the other hover handlers, this one does not save the current cursor first.
        /// </summary>
        private void gpbutton_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void gpbutton_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void gpbuttonClick(object sender, RoutedEventArgs e)
        {
            // Opens the fixed page through the shell, which hands it to the default browser.
            System.Diagnostics.Process.Start("https://code.example/wifi-sharer-to-offline-users");
        }
        private void ChkHideChecked(object sender, RoutedEventArgs e)
        {
        }

        private void bootstart_Click(object sender, RoutedEventArgs e)
        {
            // The per-user Run key is opened writable; its value named "WinHotSpot" is what makes
            // the program start at sign-in.
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            Object value = registryKey.GetValue("WinHotSpot");
            // The click toggles on whether the value exists, not on any checkbox state: if it is
            // absent, autoStartValue is written and the feature is enabled; if it is present, it
            // is removed.
            if (value == null)
            {
                trayIcon.ShowBalloonTip(5489, "Information", "Start With Windows Enabled.", System.Windows.Forms.ToolTipIcon.None);
                registryKey.SetValue("WinHotSpot", autoStartValue);
            }
            else
            {
                trayIcon.ShowBalloonTip(3315, "Information", "Start With Windows Disabled", System.Windows.Forms.ToolTipIcon.None);
                // Passing false means no exception is thrown if the value is already gone.
                registryKey.DeleteValue("WinHotSpot", false);
            }
            // Closing releases the key handle after either branch.
            registryKey.Close();
        }

        private void cnet_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://download.cnet.com/WinHotspot/3000-20325_4-77597336.html?part=msnbusplaylist&subj=msr&ntpr=1");
        }

        private void softonic_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://winhotspot.en.softonic.com/");
        }

        private void cnet_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void softonic_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void softonic_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void cnet_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Hides the tray icon as the window closes so it is removed from the notification
            // area.
            trayIcon.Visible = false;
        }
    }
}
