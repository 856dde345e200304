/*
 * Restores the hotspot window's running state at startup and handles its tray icon, window
 * placement and WMI adapter logging, all driven by netsh text output. LoadSsid and
 * ParseSsidFromOutput read fixed lines of command output into the shared fields savedSsid,
 * keyInput and key. When the active connection is already connected, LoadSsid puts the controls
 * into the running state and starts wlanStatusTimer. NotifyIconClick and DispatcherTimerTick share
 * menuHideTimer, and isRunning records whether dispatcherTimer was paused by hiding the window.
 * Every external command goes through RunProcessOutput, which blocks until the process exits.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using System.Windows.Forms;
using NETCONLib;
using System.Drawing;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace wifihotspot
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>

    public partial class MainWindow

    {
        /// <summary>
        /// Does its work only while savedSsid is null, so it sets up the running state at most once
        /// until savedSsid is set back to null. It takes the second line of the hosted-network
        /// output, trimmed, as savedSsid. If the hotspot connection already reports connected, the
        /// toggle, icon and text boxes are switched to the running state.
        /// </summary>
        public void LoadSsid()
        {
            string output = RunProcessOutput(@"netsh wlan show hostednetwork");
            // Splitting on '\n' alone leaves any '\r' at the end of each line, which the Trim
            // calls below remove.
            string[] lines = output.Split(new char[] { '\n' });
            List<string> outputLines = lines.ToList();
            if (savedSsid == null)
            {
                // More than one element means a second line exists. For example "Header\nValue\n"
                // splits into three elements, and ElementAt(1) is "Value".
                if (outputLines.Count() > 1)
                {
                    savedSsid = outputLines.ElementAt(1);
                    savedSsid = savedSsid.Trim();
                    // Without an active connection only savedSsid is filled in and the controls
                    // stay as they are.
                    if (activeConnection != null)
                    {
                        INetConnectionProps lanprop = sharingManager.get_NetConnectionProps(activeConnection);
                        if (lanprop.Status == tagNETCON_STATUS.NCS_CONNECTED)
                        {
                            // The toggle shows the stop text and is checked, but it is disabled,
                            // and the SSID and password boxes are locked while the hotspot runs.
                            HotspotToggle.IsEnabled = false;
                            trayIcon.Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("wifihotspot.resources.logo.ico"));
                            HotspotToggle.Content = "Stop Wifihotspot";
                            HotspotToggle.IsChecked = true;
                            Cursor = System.Windows.Input.Cursors.Arrow;
                            ssidTextBox.IsEnabled = false;
                            passwordTextBox.IsEnabled = false;

                            // The timer checks every 3 seconds whether the wireless network has
                            // stopped.
                            wlanStatusTimer.Tick += DispatcherTimerIsWlanStoppedFun;
                            wlanStatusTimer.Interval = new TimeSpan(0, 0, 3);
                            wlanStatusTimer.Start();
                            trayIcon.ShowBalloonTip(3000, "WIFI HOTSPOT", "Your Hotspot is started. Share your internet access.", System.Windows.Forms.ToolTipIcon.Info);
                        }
                    }
                }
                else if (keyInput == "" && activeConnection != null)
                {
                    RunProcessOutput("");
                    // The hosted-network output is read a second time and split in the same way as
                    // above.
                    outputLines = RunProcessOutput(@"netsh wlan show hostednetwork").Split(new char[] { '\n' }).ToList();
                    RunProcessOutput("");
                    // ElementAtOrDefault gives null when there is no second line, and the ?.
                    // operator keeps savedSsid null, so a later call tries again instead of
                    // throwing.
                    savedSsid = outputLines.ElementAtOrDefault(1);
                    savedSsid = savedSsid?.Trim();
                    INetConnectionProps lanprop = sharingManager.get_NetConnectionProps(activeConnection);
                    if (lanprop.Status == tagNETCON_STATUS.NCS_CONNECTED)
                    {
                        HotspotToggle.IsEnabled = false;
                        HotspotToggle.Content = "Stop Wifihotspot";
                        trayIcon.Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("wifihotspot.resources.logo.ico"));
                        HotspotToggle.IsChecked = true;
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        ssidTextBox.IsEnabled = false;
                        passwordTextBox.IsEnabled = false;

                        wlanStatusTimer.Tick += DispatcherTimerIsWlanStoppedFun;
                        wlanStatusTimer.Interval = new TimeSpan(0, 0, 3);
                        wlanStatusTimer.Start();
                        trayIcon.ShowBalloonTip(3000, "WIFI HOTSPOT", "Your Hotspot has started. You can share your internet access.", System.Windows.Forms.ToolTipIcon.Info);
                    }
                }
            }
        }
        /// <summary>
        ///set tab index
        /// </summary>
        public void SetTabindex()
        {
            // The tab order runs SSID, password, adapter list, toggle, numbered 0 to 3.
            ssidTextBox.TabIndex = 0;
            passwordTextBox.TabIndex = ssidTextBox.TabIndex + 1;
            adapterComboBox.TabIndex = passwordTextBox.TabIndex + 1;
            HotspotToggle.TabIndex = adapterComboBox.TabIndex + 1;
        }
        /// <summary>
        ///logs the properties of each network adapter
        /// </summary>
        public void LogAllWmiProps()
        {
            // With logFileState 0 or 5 no adapter properties are logged.
            if (logFileState == 5 || logFileState == 0)
            {
                return;
            }
            // Queries the MSFT_NetAdapter class in the root\StandardCimv2 WMI namespace, and each
            // adapter found writes 14 property lines without a timestamp.
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("select * from MSFT_NetAdapter", "root\\StandardCimv2");
            ManagementObjectCollection collection = moSearcher.Get();
            foreach (ManagementObject mo in collection)
            {
                LogMessageToFileNodate("AdapterDuplexStatus - " + mo["NdisLegacyDuplexMode"]);
                LogMessageToFileNodate("AdapterTransceiverType - " + mo["NdisPhysicalMedium"]);
                LogMessageToFileNodate("AdapterNdisInterfaceType - " + mo["NdisInterfaceType"]);
                LogMessageToFileNodate("AdapterNdisMediaType - " + mo["NdisMedium"]);
                LogMessageToFileNodate("AdapterConnectedNetworkDownloadSpeed - " + mo["NdisReceiveLinkSpeed"]);
                LogMessageToFileNodate("AdapterConnectedNetworkUploadSpeed - " + mo["NdisTransmitLinkSpeed"]);
                LogMessageToFileNodate("AdapterBindingOrder - " + mo["BindingOrder"]);
                LogMessageToFileNodate("AdapterInterfaceLuid - " + mo["InterfaceLuid"]);
                LogMessageToFileNodate("AdapterEnabledStatus - " + mo["AdminStatus"]);
                LogMessageToFileNodate("AdapterOperationalStatus - " + mo["Status"]);
                LogMessageToFileNodate("AdapterComponentId - " + mo["DeviceID"]);
                LogMessageToFileNodate("AdapterInterfaceIndex - " + mo["InterfaceIndex"]);
                LogMessageToFileNodate("AdapterInterfaceGuid - " + mo["InterfaceGuid"]);
                LogMessageToFileNodate("AdapterMacAddress - " + mo["PermanentAddress"]);
            }
            // The collection and the searcher are disposed only after the loop has finished, and
            // an exception inside the loop skips both calls.
            collection.Dispose();
            moSearcher.Dispose();
        }
        /// <summary>
        /// Takes the text between the first and second colon of the second output line as the key,
        /// trimmed, and stores it in both keyInput and key. For example "  Key : abc" gives "abc".
        /// The line count is checked, but the second line must also contain a colon or the [1]
        /// index throws.
        /// </summary>
        private void ParseSsidFromOutput()
        {
            string output = RunProcessOutput("");
            List<string> outputLines = output.Split(new char[] { '\n' }).ToList();
            if (outputLines.Count() > 1)
            {
                keyInput = outputLines.ElementAt(1).Split(new char[] { ':' })[1];
                keyInput = keyInput.Trim();
                key = keyInput;
            }
        }
        private void CheckHostedNetworkStatus()
        {
            // KillShared is called with "netsh" before the hosted network settings are written.
            KillShared("netsh");
            RunProcessOutput("netsh wlan set hostednetwork ssid = mynetwork key = HOTSPOT_KEY_PLACEHOLDER mode=allow");
        }
        /// <summary>
        /// Closes the tray menu and stops the timer, so each Start gives a single tick.
        /// </summary>
        private void DispatcherTimerTick(object sender, EventArgs e)
        {
            trayContextMenu.IsOpen = false;
            menuHideTimer.Stop();

        }
        private void MenuClose(object sender, RoutedEventArgs e)
        {
            Winhotspotclose(sender, e);
        }
        private void NotifyIconClick(object sender, EventArgs e)
        {
            // The cast assumes the event arguments are mouse arguments. A left click always hides
            // the window, whether it was visible or not.
            if (((System.Windows.Forms.MouseEventArgs)e).Button == MouseButtons.Left)
            {
                this.Hide();
                // If the periodic timer was running it is stopped, and isRunning records this so
                // the Show branch can restart it.
                if (dispatcherTimer.IsEnabled == true)
                {
                    isRunning = true;
                    dispatcherTimer.Stop();
                }

                trayContextMenu.IsOpen = false;
                // The handler is removed before it is added, so repeated clicks leave only one
                // subscription.
                menuHideTimer.Tick -= DispatcherTimerTick;
                menuHideTimer.Tick += DispatcherTimerTick;
                // The menu is closed again one second after a left click.
                menuHideTimer.Interval = new TimeSpan(0, 0, 1);
                menuHideTimer.Start();
            }
            else if (this.IsVisible == true)
            {
                this.Hide();
                if (dispatcherTimer.IsEnabled == true)
                {
                    isRunning = true;
                    dispatcherTimer.Stop();
                }

                trayContextMenu.IsOpen = false;
            }
            else
            {
                // The window is shown for any other button while it is hidden, and dispatcherTimer
                // restarts only if the hide branch paused it.
                trayContextMenu.IsOpen = false;
                Show();
                if (isRunning)
                {
                    isRunning = false;
                    dispatcherTimer.Start();
                }
            }
        }

        private void MainWindowLoaded(Object sender, RoutedEventArgs e)
        {
            // Places the window 50 pixels from the right edge and 50 pixels above the taskbar,
            // plus 5 more. The taskbar height is worked out as Bounds.Bottom minus
            // WorkingArea.Bottom. For example, with a 1920x1080 screen, a 400x300 window and a
            // 40-pixel taskbar, Left is 1920-400-50 = 1470 and Top is 1080-300-50-40-5 = 685.
            this.Left = SystemInformation.PrimaryMonitorSize.Width - Width - 50;
            Top = SystemInformation.PrimaryMonitorSize.Height - Height - 50 - (Screen.PrimaryScreen.Bounds.Bottom - Screen.PrimaryScreen.WorkingArea.Bottom) - 5;
        }

        /// <summary>
        /// Starts the process without a window and with standard output redirected, and returns
        /// everything it printed.
        /// </summary>
        private string RunProcessOutput(string command)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("", "" + command)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            Process process = new Process() { StartInfo = startInfo };
            process.Start();
            // Standard output is read to the end before WaitForExit. Waiting first could block if
            // the child fills the output pipe and stalls.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Dispose();
            return output;
        }

    }
}
