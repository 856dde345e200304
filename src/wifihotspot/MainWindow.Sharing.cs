/*
 * Keeps the hotspot window's controls and tray icon in step with the hosted network's state and
 * sets up Internet Connection Sharing for it. Timer ticks read connectionProps.Status and switch
 * the toggle button, tray icon and input fields between a running look and a stopped look, then
 * stop their own timer once a look is applied. ValidateSettings writes the SSID and key into a
 * netsh hosted-network command and turns the status text that follows into one of two configured
 * codes. ApplyConnectionSharing makes three passes over every connection from a new
 * NetSharingManager. The first clears existing public shares, the second picks the matching source
 * connection, and the third handles the connection held in connectionProps.
 */
using System.Windows;

// ReSharper disable InvokeAsExtensionMethod
namespace wifihotspot
{
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Management;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ContextMenu = System.Windows.Controls.ContextMenu;
    using System.Windows.Media.Animation;
    using System.Windows.Media;
    using System.Reflection;
    using System.Windows.Controls;
    using Bootstrap;
    using NETCONLib;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region dispatcher time mouse cursor tick

        /// <summary>
        /// Does nothing beyond the tray check unless activeConnection is set. The running or
        /// stopped look is chosen by comparing connectionProps.Status, cast to int, with a
        /// configured value. Both branches stop cursorTimer, so a look is applied once rather than
        /// on every tick.
        /// </summary>
        private void DispatcherTimerCursorTick(object sender, EventArgs e)
        {
            // The tray icon is revealed on the first tick that finds it hidden. The balloon tip
            // appears only when GetMilliSecCounter has passed a configured threshold.
            if (!trayIcon.Visible)
            {
                trayIcon.Visible = EmbeddedResourceReader.ReadInt32(524) != 0;
                if (GetMilliSecCounter() > EmbeddedResourceReader.ReadInt32(528))
                {
                    trayIcon.ShowBalloonTip(EmbeddedResourceReader.ReadInt32(532), "WiFi HotSpot", "Your Wi-Fi HotSpot is running in the tray!", (ToolTipIcon)EmbeddedResourceReader.ReadInt32(536));
                }
            }
            if (activeConnection != null)
            {
                string performInterfaceOperationAction = RunProcessOutput("Start");
                if ((int)connectionProps.Status == EmbeddedResourceReader.ReadInt32(540))
                {
                    HotspotToggle.IsEnabled = EmbeddedResourceReader.ReadInt32(544) != 0;
                    HotspotToggle.Content = "Stop Hotspot";
                    // A fresh Icon is built from the manifest resource stream each time this look
                    // is applied. The resource name must match the embedded image's full resource
                    // path.
                    trayIcon.Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("wifihotspot.Images.HotSpot_Icon.ico"));
                    HotspotToggle.IsChecked = EmbeddedResourceReader.ReadInt32(548) != 0;
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    ssidTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(552) != 0;
                    passwordTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(556) != 0;
                    adapterComboBox.IsEnabled = EmbeddedResourceReader.ReadInt32(560) != 0;
                    cursorTimer.Stop();
                }
                else
                {
                    HotspotToggle.Content = "Start Hotspot";
                    trayIcon.Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("wifihotspot.Images.Window_Icon.ico"));
                    HotspotToggle.IsEnabled = EmbeddedResourceReader.ReadInt32(564) != 0;
                    ssidTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(568) != 0;
                    passwordTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(572) != 0;
                    adapterComboBox.IsEnabled = EmbeddedResourceReader.ReadInt32(576) != 0;
                    cursorTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Reads the key from keyInput and the SSID from ssidTextBox, trims both and stores them in
        /// key and savedSsid. For example, an SSID entered as ` My"Net ` is trimmed to `My"Net` and
        /// goes into the command as ssid="MyNet".
        /// </summary>
        private int ValidateSettings()
        {
            GetInfoAction();
            key = keyInput.Trim();
            savedSsid = ssidTextBox.Text.Trim();

            var strCmdText = string.Concat(new[] { "/C netsh wlan set hostednetwork mode=allow ssid=", QuoteArgument(savedSsid), " key=", QuoteArgument(key), " keyusage=persistent" });
            var retVal = RunProcessOutput(strCmdText);
            GetInfoAction();
            var strToStatus = RunProcessOutput("Request");
            // The status text is split on a character whose code is configured. The success code
            // is returned only when both the part count and the text length exceed their
            // configured thresholds; otherwise the fallback code is returned.
            var statusParts = strToStatus.Split(new[] { (char)EmbeddedResourceReader.ReadInt32(612) }).ToList();
            if (statusParts.Count > EmbeddedResourceReader.ReadInt32(616))
            {
                if (strToStatus.Length > EmbeddedResourceReader.ReadInt32(620)) return EmbeddedResourceReader.ReadInt32(624);
            }
            return EmbeddedResourceReader.ReadInt32(628);
        }

        /// <summary>
        /// A null value becomes "" (an empty quoted string). Embedded double quotes are removed
        /// rather than escaped, so a value cannot close the quoted argument early; for example, a"b
        /// becomes "ab".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// Resets the controls only when connectionProps exists and reports NCS_DISCONNECTED, and
        /// only then stops wlanStatusTimer. Otherwise the timer keeps polling. The cursor is set
        /// back to the arrow on every tick either way.
        /// </summary>
        private void DispatcherTimerIsWlanStoppedFun(object sender, EventArgs e)
        {
            if (connectionProps != null)
                if (connectionProps.Status == NETCON_STATUS.NCS_DISCONNECTED)
                {
                    HotspotToggle.Content = "Start Hotspot";
                    trayIcon.Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("wifihotspot.Images.Window_Icon.ico"));
                    HotspotToggle.IsEnabled = EmbeddedResourceReader.ReadInt32(632) != 0;
                    HotspotToggle.IsChecked = EmbeddedResourceReader.ReadInt32(636) != 0;
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    ssidTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(640) != 0;
                    passwordTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(644) != 0;
                    adapterComboBox.IsEnabled = EmbeddedResourceReader.ReadInt32(648) != 0;
                    wlanStatusTimer.Stop();
                }
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Unlike the tick handlers, this checks no status and stops no timer. After running its
        /// action it always applies the stopped look and shows the "ready" balloon.
        /// </summary>
        private void ShowStoppedNotification()
        {
            var str = RunProcessOutput("Invoke");

            HotspotToggle.Content = "Start Hotspot";
            trayIcon.Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("wifihotspot.Images.Window_Icon.ico"));
            HotspotToggle.IsEnabled = EmbeddedResourceReader.ReadInt32(652) != 0;
            HotspotToggle.IsChecked = EmbeddedResourceReader.ReadInt32(656) != 0;
            Cursor = System.Windows.Input.Cursors.Arrow;
            ssidTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(660) != 0;
            passwordTextBox.IsEnabled = EmbeddedResourceReader.ReadInt32(664) != 0;
            adapterComboBox.IsEnabled = EmbeddedResourceReader.ReadInt32(668) != 0;
            trayIcon.ShowBalloonTip(EmbeddedResourceReader.ReadInt32(672), "WiFi HotSpot", "Your WiFi Hotspot is ready.", (ToolTipIcon)EmbeddedResourceReader.ReadInt32(676));
        }

        #endregion

        /// <summary>
        /// If input matches the configured pattern, it is split on a configured character and one
        /// token is joined to a configured prefix with PathHelper.Combine to form the GUID to look
        /// for. Any other input is used as the GUID as it is.
        /// </summary>
        private void ApplyConnectionSharing(string input)
        {
            string[] strTokens;
            string strConnectionGuid;
            if (PathMatcher.IsMatch(input, StringTable.Get(941)))
            {
                strTokens = input.Split(new[] { (char)EmbeddedResourceReader.ReadInt32(688) });
                strConnectionGuid = PathHelper.Combine(StringTable.Get(3456), strTokens[EmbeddedResourceReader.ReadInt32(692)]);
            }
            else
                strConnectionGuid = input;
            // Each call replaces the sharingManager field with a new manager, so every pass below
            // enumerates the current connections.
            sharingManager = new NetSharingManager();

            // First pass: every connection shared as ICSSHARINGTYPE_PUBLIC has sharing disabled.
            // This leaves no earlier public share in place before a source is chosen.
            foreach (INetConnection shareConnection in sharingManager.EnumEveryConnection)
            {
                var connectionProperties = sharingManager.get_NetConnectionProps(shareConnection);
                GetInfoAction();
                INetSharingConfiguration currentConfig = sharingManager[shareConnection];

                if (currentConfig.SharingEnabled)
                {
                    if (currentConfig.SharingConnectionType == tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC)
                    {
                        GetInfoAction();
                        currentConfig.DisableSharing();
                        var retVal = RunProcessOutput(StringTable.Get(916));
                    }
                }
            }

            foreach (INetConnection shareConnection in sharingManager.EnumEveryConnection)
            {
                var connectionProperties = sharingManager.get_NetConnectionProps(shareConnection);
                GetInfoAction();

                // A connection qualifies when its Guid equals the computed one. When input equals
                // the configured string exactly, every connection qualifies.
                if (connectionProperties.Guid == strConnectionGuid || input == StringTable.Get(941))
                {
                    // The connection must also have one of seven configured media types, a status
                    // other than a configured value, and must not be NCS_DISCONNECTED.
                    if ((int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(696) || (int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(700) || (int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(704)
                        || (int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(708) || (int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(712) || (int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(716) || (int)connectionProperties.MediaType == EmbeddedResourceReader.ReadInt32(720))
                    {
                        if ((int)connectionProperties.Status != EmbeddedResourceReader.ReadInt32(724))
                        {
                            if (connectionProperties.Status != NETCON_STATUS.NCS_DISCONNECTED)
                            {
                                var currentConfig = sharingManager[shareConnection];

                                // When input equals the configured string exactly, a connection
                                // still shared as public is disabled and the loop moves on, so
                                // enabling below is skipped for it.
                                if (input == StringTable.Get(941))
                                {
                                    if (currentConfig.SharingEnabled)
                                    {
                                        if (currentConfig.SharingConnectionType == tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC)
                                        {
                                            GetInfoAction();
                                            currentConfig.DisableSharing();
                                            var retVal = RunProcessOutput(StringTable.Get(916));
                                            continue;
                                        }
                                    }
                                }

                                if (PathMatcher.IsMatch(input, StringTable.Get(941)))
                                {
                                    // Enabling happens only when input matches the pattern. The
                                    // sharing type comes from a configured integer cast to
                                    // tagSHARINGCONNECTIONTYPE.
                                    currentConfig.EnableSharing((tagSHARINGCONNECTIONTYPE)EmbeddedResourceReader.ReadInt32(728));
                                }
                                GetInfoAction();
                            }
                        }
                    }
                }
            }

            // Third pass: only the connection whose Guid equals connectionProps.Guid is touched,
            // and the whole pass does nothing while connectionProps is null.
            foreach (INetConnection shareConnection in sharingManager.EnumEveryConnection)
            {
                var connectionProperties = sharingManager.get_NetConnectionProps(shareConnection);
                GetInfoAction();
                if (connectionProps != null)
                {
                    if (connectionProperties.Guid == connectionProps.Guid)
                    {
                        var currentConfig = sharingManager[shareConnection];

                        // Exact equality with the configured string, enabled sharing and a type
                        // equal to a configured value lead to disabling. Otherwise, a pattern
                        // match leads to enabling with another configured type.
                        if (input == StringTable.Get(941) && currentConfig.SharingEnabled
                            && (int)currentConfig.SharingConnectionType == EmbeddedResourceReader.ReadInt32(732))
                        {
                            GetInfoAction();
                            currentConfig.DisableSharing();
                            var retVal = RunProcessOutput(StringTable.Get(916));
                        }
                        else if (PathMatcher.IsMatch(input, StringTable.Get(941)))
                        {
                            currentConfig.EnableSharing((tagSHARINGCONNECTIONTYPE)EmbeddedResourceReader.ReadInt32(736));
                        }
                        GetInfoAction();
                    }
                }
            }
            // Runs the same configured action once more after all three passes are done.
            var result = RunProcessOutput(StringTable.Get(916));
        }
    }
}
