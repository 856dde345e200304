/*
 * Main window of a Windows hotspot tool that drives "netsh wlan" commands and connection sharing
 * from the NETCONLib COM library. The constructor prepares an install folder and a log file, fills
 * the adapter list, reads the SSID and key from netsh output, and starts the status and detection
 * timers. Starting goes from OnToggleClick through StartHotspot to ConfigureSharing, which sets
 * public sharing on the chosen adapter and private sharing on the hosted adapter, and then to
 * StartHostedNetwork. The timers poll hostedProps.Status to lock or unlock the inputs.
 * trafficTimer samples "netstat -e", and hiding the window pauses it, with resumeTraffic recording
 * this. Every command runs through RunCommand on the UI thread.
 */
namespace wifihotspot {
public sealed partial class MainWindow : System.Windows.Window {
    /// <summary>
    /// Full path of the program copy inside the app folder. This is the value written to the user's
    /// Run registry key.
    /// </summary>
    private string installedExePath;
    private readonly System.Windows.Controls.ContextMenu trayMenu;
    private readonly System.Windows.Forms.NotifyIcon trayIcon;
    private ConnectionItem currentItem;
    /// <summary>
    /// Replaced by a new instance in several methods. hostedConnection and hostedProps come from
    /// whichever instance found them.
    /// </summary>
    private NETCONLib.NetSharingManagerClass sharingManager;
    /// <summary>
    /// Properties of the adapter whose device name contains the hosted-network text. This stays
    /// null until that adapter is found, and the status timers and StartHotspot read its Status.
    /// </summary>
    private NETCONLib.INetConnectionProps hostedProps;
    private string ssid;
    private NETCONLib.INetConnection hostedConnection;
    private System.IO.StreamWriter logWriter;
    private string logPath;
    /// <summary>
    /// 1 if the log file existed at startup, otherwise 0. The value is set before an oversized log
    /// is deleted, so it stays 1 in that case and no new header is written.
    /// </summary>
    private int logExists;
    private string configPath;
    private int configExists;
    /// <summary>
    /// 1 only when the OS version is 6.2. This value selects the balloon-and-refresh path instead
    /// of the message box when starting fails.
    /// </summary>
    private int isWindows8;
    /// <summary>
    /// Line count from CountOutputLines. It is filled only on version 6.2 and stays 0 elsewhere, so
    /// LoadConnections' "&lt;= 7" check then always passes.
    /// </summary>
    private int hostedInfoLineCount;
    /// <summary>
    /// Set when hiding the window paused trafficTimer, so the next Show restarts it.
    /// </summary>
    private bool resumeTraffic;
    /// <summary>
    /// Byte totals from the previous netstat sample. 0 means no sample has been taken yet.
    /// </summary>
    private long lastReceivedBytes;
    private long lastSentBytes;
    /// <summary>
    /// trayMenuTimer closes the tray menu after 5 s. refreshTimer reloads the adapters, statusTimer
    /// syncs the controls with the hosted adapter, detectTimer looks for the hosted adapter,
    /// connectionTimer watches for disconnection, and trafficTimer samples traffic.
    /// </summary>
    private readonly System.Windows.Threading.DispatcherTimer trayMenuTimer = new System.Windows.Threading.DispatcherTimer();
    private readonly System.Windows.Threading.DispatcherTimer refreshTimer = new System.Windows.Threading.DispatcherTimer();
    private readonly System.Windows.Threading.DispatcherTimer statusTimer = new System.Windows.Threading.DispatcherTimer();
    private readonly System.Windows.Threading.DispatcherTimer detectTimer = new System.Windows.Threading.DispatcherTimer();
    private readonly System.Windows.Threading.DispatcherTimer connectionTimer = new System.Windows.Threading.DispatcherTimer();
    private readonly System.Windows.Threading.DispatcherTimer trafficTimer = new System.Windows.Threading.DispatcherTimer();
    /// <summary>
    /// hostedKey holds the key last sent to netsh. password holds the real text while the box shows
    /// asterisks.
    /// </summary>
    private string hostedKey = string.Empty;
    private string password = string.Empty;
    private System.Collections.ObjectModel.ObservableCollection<ClientInfo> clients = new System.Collections.ObjectModel.ObservableCollection<ClientInfo>();
    /// <summary>
    /// These two values describe the same period, 2 s and 2000 ms, and OnApplyIntervalClick updates
    /// them together.
    /// </summary>
    private int trafficIntervalSeconds = 2;
    private int trafficTimerMs = 2000;

    public MainWindow() {
        this.InitializeComponent();
        // Major version 6 with minor version 2 is the only case treated as Windows 8.
        if (System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor == 2) {
            this.isWindows8 = 1;
            this.hostedInfoLineCount = this.CountOutputLines();
            // Output of fewer than 7 lines causes the hosted network mode to be set to allow
            // before anything else runs.
            if (this.hostedInfoLineCount < 7) {
                this.RunCommand("netsh wlan set hostednetwork mode=allow");
            }

            this.WebsiteButton.Visibility = System.Windows.Visibility.Hidden;
        }

        // The app folder under Program Files is created on first run.
        if (!System.IO.Directory.Exists(this.GetAppFolder())) {
            System.IO.Directory.CreateDirectory(this.GetAppFolder());
        }

        var exeName = System.AppDomain.CurrentDomain.FriendlyName;
        var appFolder = this.GetAppFolder();
        this.installedExePath = appFolder + exeName;
        // The running executable is copied into the app folder only when no copy exists there and
        // the program is running from another folder.
        if (!System.IO.File.Exists(this.installedExePath)) {
            var currentFolder = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            // A trailing backslash is added so that currentFolder compares equal to appFolder,
            // which always ends in one.
            if (currentFolder != null && !currentFolder.EndsWith("\\")) {
                currentFolder += "\\";
            }

            if (currentFolder != appFolder) {
                var sourcePath = currentFolder + exeName;
                System.IO.File.Copy(sourcePath, this.installedExePath, true);
            }
        }

        this.logPath = this.GetAppFolder() + "log.txt";
        this.logExists = System.IO.File.Exists(this.logPath) ? 1 : 0;
        this.configPath = this.GetAppFolder() + "config.txt";
        this.configExists = System.IO.File.Exists(this.configPath) ? 1 : 0;
        if (this.logExists == 1) {
            var logInfo = new System.IO.FileInfo(this.logPath);
            // A log larger than 512000 bytes is deleted so that AppendText below starts a new one.
            if (logInfo.Length > 512000L) {
                System.IO.File.Delete(this.logPath);
            }
        }

        // AppendText creates the file if it is missing. The writer stays open until
        // ExitApplication closes it.
        this.logWriter = System.IO.File.AppendText(this.logPath);
        // Header lines are written only to a log that did not exist at startup.
        if (this.logExists == 0) {
            this.WriteLog("| |");
            this.WriteLog("=====================================");
            this.WriteLog("=====================================");
            this.WriteLog("===        :!       ===");
            this.WriteLog("=====================================");
            this.WriteLog("                     ");
            this.WriteLog("                 [5]   ");
            this.WriteLog("                 [5]   ");
            this.WriteLog("=====================================");
            this.WriteLog("netsh wlan show interface");
            this.WriteLog("=====================================");
            this.WriteLog("netsh wlan show networks");
            this.WriteLog("netsh show sharing");
            this.WriteLog("=====================================");
            this.WriteLog("netsh wlan show hostednetwork");
            this.WriteLog("=====================================");
            this.WriteLog("=====================================");
        }

        // Each LogTrace call writes the line number of its caller, so the log shows how far
        // startup got.
        this.LogTrace();
        this.LoadConnections();
        this.LogTrace();
        this.trayIcon = new System.Windows.Forms.NotifyIcon();
        this.trayIcon.Click += this.OnTrayIconClick;
        this.trayIcon.Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("WinHotSpot.icon.ico"));
        this.LogTrace();
        this.LoadProfileKey();
        this.LogTrace();
        // The password box starts out showing one asterisk per character of the key read from the
        // profile.
        this.PasswordTextBox.Text = new string('*', this.password.Length);
        this.LogTrace();
        this.WriteTimestampedLog(this.logExists == 1 ? "log:  >>>>>>>>>>>>>>" : "log:  ll");
        this.LogTrace();
        this.ConnectionComboBox.SelectedIndex = 0;
        this.LogTrace();
        this.ConfigureTabOrder();
        // This call comes after LoadConnections, so hostedConnection and sharingManager are
        // already set when RefreshConnectedState reads them.
        this.RefreshConnectedState();
        this.SsidTextBox.Text = this.ssid;
        if (this.logExists == 0) {
            // OS version and name are logged only for a new log. Count is used only as a gate, and
            // the foreach runs a second GetInstances query.
            var osClass = new System.Management.ManagementClass("Win32_OperatingSystem");
            System.Management.ManagementObjectCollection instances = osClass.GetInstances();
            if (instances.Count != 0) {
                foreach (System.Management.ManagementObject os in osClass.GetInstances()) {
                    this.WriteTimestampedLog(" =  " + os["Version"]);
                    this.WriteTimestampedLog(" =  " + os["Name"]);
                }
            }
        }

        this.LogTrace();
        this.LogAdapterDetails();
        this.LogTrace();
        // The window is positioned once it has loaded and its size is known.
        this.Loaded += this.OnWindowLoaded;
        this.trayMenu = (System.Windows.Controls.ContextMenu)this.FindResource("TrayMenu");
        // statusTimer and detectTimer start right away. refreshTimer is only subscribed here and
        // is started by OnDetectTimerTick or OnMonitorClick.
        this.statusTimer.Tick += this.OnStatusTimerTick;
        this.statusTimer.Start();
        this.detectTimer.Tick += this.OnDetectTimerTick;
        this.detectTimer.Start();
        this.refreshTimer.Tick += this.OnRefreshTimerTick;
        this.LogTrace();
        // The auto-start checkbox shows whether a WinHotSpot value exists under the current user's
        // Run key.
        var runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
        if (runKey.GetValue("WinHotSpot") == null) {
            runKey.Close();
            this.AutoStartCheckBox.IsChecked = false;
        } else {
            runKey.Close();
            this.AutoStartCheckBox.IsChecked = true;
        }
    }

    /// <summary>
    /// Reads the fourth output line, takes the text after its first colon, and converts the second
    /// space-separated word to an int. For example "Signal : 5 x" gives " 5 x", then ["", "5",
    /// "x"], and the result is 5. The label argument is not used in the query.
    /// </summary>
    public int ReadNetshValue(string label) {
        var output = this.RunCommand("netsh wlan show wlanconnectioninfo");
        var lines = output.Split('\n');
        var fields = lines[3].Split(':');
        var words = fields[1].Split(' ');
        return System.Convert.ToInt32(words[1]);
    }

    public void RestartHotspotIfStuck(string profile) {
        // The value is read before and after a hosted-network refresh, and the values are
        // compared.
        var before = this.ReadNetshValue(profile);
        this.RunCommand("netsh wlan refresh hostednetwork");
        var after = this.ReadNetshValue(profile);
        if (before == after && before != 1 && before != 4) {
            var command = "netsh wlan show wlanreport \"" + profile + "\"";
            var output = this.RunCommand(command);
            var parts = output.Split(':');
            var code = System.Convert.ToInt32(parts[1]);
            if (code != 0 || parts != null) {
                command = "/c positive path" + code.ToString();
                this.RunCommand(command);
            }
        }
    }

    /// <summary>
    /// Returns the number of lines in the command output. A trailing newline counts as an extra
    /// empty line, so "a\nb\n" gives 3.
    /// </summary>
    public int CountOutputLines() {
        var output = this.RunCommand(" : netsh wlan show hostednetwork | find /c \"!\"");
        return System.Linq.Enumerable.Count(output.Split('\n'));
    }

    public System.Collections.ObjectModel.ObservableCollection<ClientInfo> clientCollection { get { return this.clients; } }

    /// <summary>
    /// Scans every connection, and the last one whose device name contains the hosted-network text
    /// becomes hostedConnection and hostedProps.
    /// </summary>
    private void FindHostedConnection() {
        this.sharingManager = new NETCONLib.NetSharingManagerClass();
        foreach (NETCONLib.INetConnection connection in this.sharingManager.EnumEveryConnection) {
            var props = this.sharingManager.get_NetConnectionProps(connection);
            if (props.DeviceName.Contains("Microsoft Hosted Network")) {
                this.hostedConnection = connection;
                this.hostedProps = this.sharingManager.get_NetConnectionProps(this.hostedConnection);
            }
        }
    }

    /// <summary>
    /// Runs once, because it stops its own timer at the end. Finding the hosted adapter sets a wait
    /// cursor and starts refreshTimer, which re-enables it if needed.
    /// </summary>
    private void OnDetectTimerTick(object sender, System.EventArgs e) {
        this.sharingManager = new NETCONLib.NetSharingManagerClass();
        foreach (NETCONLib.INetConnection connection in this.sharingManager.EnumEveryConnection) {
            var props = this.sharingManager.get_NetConnectionProps(connection);
            if (props.DeviceName.Contains("Microsoft Hosted Network")) {
                this.hostedConnection = connection;
                this.hostedProps = this.sharingManager.get_NetConnectionProps(this.hostedConnection);
                this.Cursor = System.Windows.Input.Cursors.Wait;
                this.refreshTimer.Start();
            }
        }

        // hostedConnection is only ever assigned non-null values in this class. The warning
        // therefore appears only if no hosted adapter has been seen since startup.
        if (this.hostedConnection == null) {
            this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "Microsoft Network Adapter.\n1.  .\n2.    .", System.Windows.Forms.ToolTipIcon.Warning);
        }

        this.LoadConnections();
        this.detectTimer.Stop();
    }

    private void LoadConnections() {
        // With the default count of 0 on other OS versions, this check passes and the mode is set
        // to allow.
        if (this.hostedInfoLineCount <= 7) {
            this.RunCommand("netsh wlan set hostednetwork mode=allow");
        }

        this.LogTrace();
        this.sharingManager = new NETCONLib.NetSharingManagerClass();
        this.Cursor = System.Windows.Input.Cursors.Wait;
        // The list is rebuilt from scratch. The " PublicPrivate " item at index 0 stands for "no
        // sharing" in ConfigureSharing.
        this.ConnectionComboBox.Items.Clear();
        this.RunCommand("netsh wlan refresh hostednetwork");
        var index = 0;
        // ConnectionItem.ToString returns its text, and ConfigureSharing parses the combo box's
        // SelectedValue text, so the "Name::Guid" format matters.
        this.currentItem = new ConnectionItem();
        this.currentItem.SetText(" PublicPrivate ");
        this.currentItem.SetIndex(index);
        this.ConnectionComboBox.Items.Add(this.currentItem);
        index += 1;
        foreach (NETCONLib.INetConnection connection in this.sharingManager.EnumEveryConnection) {
            var props = this.sharingManager.get_NetConnectionProps(connection);
            this.LogTrace();
            // The hosted adapter is recorded but not listed, because it cannot share to itself.
            if (props.DeviceName.Contains("Microsoft Hosted Network")) {
                this.LogTrace();
                this.hostedConnection = connection;
                this.hostedProps = this.sharingManager.get_NetConnectionProps(this.hostedConnection);
            } else if (props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_LAN || props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_DIRECT || props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_ISDN || props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_PHONE || props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_PPPOE || props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_TUNNEL || props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_BRIDGE) {
                // Only LAN-like connections that are not disconnected become choices.
                if (props.Status != NETCONLib.tagNETCON_STATUS.NCS_MEDIA_DISCONNECTED && props.Status != NETCONLib.tagNETCON_STATUS.NCS_DISCONNECTED) {
                    this.LogTrace();
                    this.currentItem = new ConnectionItem();
                    this.currentItem.SetText(props.Name + "::" + props.Guid);
                    this.currentItem.SetIndex(index);
                    this.ConnectionComboBox.Items.Add(this.currentItem);
                    index += 1;
                }
            }
        }

        if (this.hostedInfoLineCount == 7) {
            this.RunCommand("netsh wlan refresh hostednetwork");
        }

        // The first item is selected again, so each reload resets the choice to no sharing.
        this.ConnectionComboBox.SelectedIndex = 0;
        this.Cursor = System.Windows.Input.Cursors.Arrow;
    }

    private void LogTrace() {
        // Frame 1 is the caller of LogTrace. GetFileLineNumber returns 0 when no debug symbols are
        // available.
        System.Diagnostics.StackFrame frame = new System.Diagnostics.StackTrace(true).GetFrame(1);
        var line = frame.GetFileLineNumber().ToString();
        this.WriteLog("WinHotSpot ::" + line);
    }

    /// <summary>
    /// Finds the adapter whose NetConnectionID equals connectionName. With enable equal to 1 it is
    /// enabled only if GetInterfaceState reports it as not up; any other value disables it. The
    /// mode argument is not read.
    /// </summary>
    public void SetAdapterEnabled(string connectionName, int mode, int enable) {
        var adapterClass = new System.Management.ManagementClass("Win32_NetworkAdapter");
        System.Management.ManagementObjectCollection adapters = adapterClass.GetInstances();
        foreach (System.Management.ManagementObject adapter in adapters) {
            if (adapter["NetConnectionID"] != null && adapter["NetConnectionID"].ToString().Equals(connectionName)) {
                this.LogTrace();
                if (enable == 1) {
                    if (this.GetInterfaceState(connectionName) == 0) {
                        this.LogTrace();
                        adapter.InvokeMethod("Enable", null);
                    }
                } else {
                    this.LogTrace();
                    adapter.InvokeMethod("Disable", null);
                }
            }
        }
    }

    /// <summary>
    /// Restarts the hosted network. More than one wireless interface counts as success. Otherwise
    /// each virtual adapter found is enabled and checked: the method returns on success, and the
    /// adapter is disabled again on failure.
    /// </summary>
    public void RestartHostedNetwork() {
        this.LogTrace();
        this.RunCommand("netsh wlan stop hostednetwork");
        this.RunCommand("netsh wlan start hostednetwork");
        if (this.CountWirelessInterfaces() > 1) {
            this.LogTrace();
        } else {
            System.Management.ObjectQuery query = new System.Management.ObjectQuery("select * from Win32_NetworkAdapter where Description = \'Microsoft Virtual WiFi Miniport adapter\' or Description = \'Microsoft Hosted Network Virtual Adapter\'");
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(query);
            System.Management.ManagementObjectCollection adapters = searcher.Get();
            foreach (System.Management.ManagementObject adapter in adapters) {
                this.SetAdapterEnabled(adapter["NetConnectionID"].ToString(), 1, 1);
                this.WriteTimestampedLog("        = " + adapter["NetConnectionID"]);
                this.RunCommand(" --   NetsharingManager \'s service assessing time --   \"netsh winsock reset\" .    ");
                this.LogTrace();
                if (this.CountWirelessInterfaces() > 1) {
                    this.LogTrace();
                    return;
                }

                this.LogTrace();
                this.SetAdapterEnabled(adapter["NetConnectionID"].ToString(), 1, 0);
                this.LogTrace();
            }
        }
    }

    public string GetAppFolder() {
        // For example a Program Files path gives "<ProgramFiles>\WinHotSpot\", always ending in a
        // backslash.
        var folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
        if (folder != null && !folder.EndsWith("\\")) {
            folder += "\\";
        }

        folder += "WinHotSpot\\";
        return folder;
    }

    public void WriteTimestampedLog(string message) {
        if (this.logWriter != null) {
            // Each line starts with a millisecond timestamp and is flushed at once, so the log
            // keeps its lines if the program ends without ExitApplication.
            var line = $"{System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")} {message}";
            this.logWriter.WriteLine(line);
            this.logWriter.Flush();
        }
    }

    public void WriteLog(string message) {
        if (this.logWriter != null) {
            this.logWriter.WriteLine(message);
            this.logWriter.Flush();
        }
    }

    /// <summary>
    /// Returns 1 if the interface with this name is operationally up, and 0 if it is down or no
    /// interface has that name.
    /// </summary>
    private int GetInterfaceState(string name) {
        this.LogTrace();
        System.Net.NetworkInformation.NetworkInterface[] interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in interfaces) {
            if (networkInterface.Name == name) {
                return networkInterface.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up ? 1 : 0;
            }
        }

        return 0;
    }

    private int CountWirelessInterfaces() {
        this.LogTrace();
        System.Net.NetworkInformation.NetworkInterface[] interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        // Counts the 802.11 interfaces using IsWireless.
        return System.Linq.Enumerable.Count(interfaces, IsWireless);
    }

    /// <summary>
    /// Fills ssid only when it is still null. It takes the text between the first pair of double
    /// quotes in the hosted-network output, for example `"MyNet"` gives MyNet. If the hosted
    /// adapter is connected, the inputs are locked and a 5-second connectionTimer starts.
    /// </summary>
    public void RefreshConnectedState() {
        this.LogTrace();
        var output = this.RunCommand("netsh wlan show hostednetwork");
        var parts = output.Split('"');
        if (this.ssid == null) {
            if (System.Linq.Enumerable.Count(parts) > 1) {
                this.ssid = parts[1].Trim();
                if (this.hostedConnection != null) {
                    var props = this.sharingManager.get_NetConnectionProps(this.hostedConnection);
                    if (props.Status == NETCONLib.tagNETCON_STATUS.NCS_CONNECTED) {
                        this.LogTrace();
                        this.ToggleButton.IsEnabled = true;
                        this.ToggleButton.Content = " ";
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                        this.SsidTextBox.IsEnabled = false;
                        this.PasswordTextBox.IsEnabled = false;
                        this.connectionTimer.Tick += this.OnConnectionTimerTick;
                        this.connectionTimer.Interval = new System.TimeSpan(0, 0, 5);
                        this.connectionTimer.Start();
                        this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "   ", System.Windows.Forms.ToolTipIcon.Info);
                    }
                }

                this.LogTrace();
            } else if (this.password != string.Empty && this.hostedConnection != null) {
                this.LogTrace();
                this.RunCommand("netsh wlan set hostednetwork mode=allow");
                var secondOutput = this.RunCommand("netsh wlan show hostednetwork");
                var secondParts = secondOutput.Split('"');
                this.RunCommand("netsh wlan refresh hostednetwork");
                // ElementAtOrDefault gives null when there is still no quote, so ssid stays null.
                this.ssid = System.Linq.Enumerable.ElementAtOrDefault(secondParts, 1)?.Trim();
                var currentProps = this.sharingManager.get_NetConnectionProps(this.hostedConnection);
                if (currentProps.Status == NETCONLib.tagNETCON_STATUS.NCS_CONNECTED) {
                    this.LogTrace();
                    this.ToggleButton.IsEnabled = true;
                    this.ToggleButton.Content = " ";
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    this.SsidTextBox.IsEnabled = false;
                    this.PasswordTextBox.IsEnabled = false;
                    this.connectionTimer.Tick += this.OnConnectionTimerTick;
                    this.connectionTimer.Interval = new System.TimeSpan(0, 0, 5);
                    this.connectionTimer.Start();
                    this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "     ", System.Windows.Forms.ToolTipIcon.Info);
                }
            }
        }

        this.LogTrace();
    }

    public void ConfigureTabOrder() {
        this.LogTrace();
        this.SsidTextBox.TabIndex = 0;
        // Same order as SetTabindex: SSID, password, adapter list, toggle.
        this.PasswordTextBox.TabIndex = this.SsidTextBox.TabIndex + 1;
        this.ConnectionComboBox.TabIndex = this.PasswordTextBox.TabIndex + 1;
        this.ToggleButton.TabIndex = this.ConnectionComboBox.TabIndex + 1;
    }

    public void LogAdapterDetails() {
        this.LogTrace();
        if (this.logExists == 1 || this.logExists == 0) {
            return;
        }

        var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration", "SELECT * FROM Win32_NetworkAdapter");
        System.Management.ManagementObjectCollection adapters = searcher.Get();
        foreach (System.Management.ManagementObject adapter in adapters) {
            this.WriteLog("Win32_NetworkAdapter ::     DeviceID = " + adapter["DeviceID"]);
            this.WriteLog("Win32_NetworkAdapter ::   Description = " + adapter["Description"]);
            this.WriteLog("Win32_NetworkAdapter ::        GUID = " + adapter["GUID"]);
            this.WriteLog("Win32_NetworkAdapter :: InterfiaceIndex= " + adapter["InterfaceIndex"]);
            this.WriteLog("Win32_NetworkAdapter ::         MAC = " + adapter["MACAddress"]);
            this.WriteLog("Win32_NetworkAdapter ::    NET Name = " + adapter["NetConnectionID"]);
            this.WriteLog("Win32_NetworkAdapter ::  NET Status = " + adapter["NetConnectionStatus"]);
            this.WriteLog("Win32_NetworkAdapter ::        PNP  = " + adapter["PNPDeviceID"]);
            this.WriteLog("Win32_NetworkAdapter ::    Adapter  = " + adapter["ServiceName"]);
            this.WriteLog("Win32_NetworkAdapter ::   Installed = " + adapter["InterfaceIndex"]);
            this.WriteLog("Win32_NetworkAdapter ::  PhysicalAdp= " + adapter["PhysicalAdapter"]);
            this.WriteLog("Win32_NetworkAdapter ::   ManufactNm= " + adapter["Version"]);
            this.WriteLog("Win32_NetworkAdapter ::   ProDuctId = " + adapter["ProductId"]);
            this.WriteLog("Win32_NetworkAdapter:: InterfaceType= " + adapter["InterfaceType"]);
            this.LogTrace();
        }
    }

    /// <summary>
    /// Splits the whole profile output on ':' and keeps the fifth piece up to its first newline.
    /// For example "a:b:c:d: key\nrest" gives " key" and then "key". Both password and hostedKey
    /// receive it.
    /// </summary>
    private void LoadProfileKey() {
        this.LogTrace();
        var output = this.RunCommand("netsh wlan show profile name=");
        var parts = System.Linq.Enumerable.ToList(output.Split(':'));
        this.LogTrace();
        if (System.Linq.Enumerable.Count(parts) > 4) {
            this.password = System.Linq.Enumerable.ElementAt(parts, 4).Split('\n')[0];
            this.password = this.password.Trim();
            this.hostedKey = this.password;
            this.LogTrace();
        }
    }

    private void CheckHostedNetwork() {
        this.LogTrace();
        var output = this.RunCommand("netsh wlan show autoconfig");
        output.Contains("");
    }

    private void OnTrayMenuTimerTick(object sender, System.EventArgs e) {
        // Closes the menu and stops the timer, so the menu stays open for one interval.
        this.trayMenu.IsOpen = false;
        this.trayMenuTimer.Stop();
    }

    /// <summary>
    /// A right click hides the window, pauses traffic sampling and opens the tray menu. Any other
    /// click toggles the window's visibility.
    /// </summary>
    private void OnTrayIconClick(object sender, System.EventArgs e) {
        this.LogTrace();
        if (((System.Windows.Forms.MouseEventArgs)e).Button == System.Windows.Forms.MouseButtons.Right) {
            this.LogTrace();
            this.Hide();
            if (this.trafficTimer.IsEnabled) {
                this.resumeTraffic = true;
                this.trafficTimer.Stop();
            }

            this.trayMenu.IsOpen = true;
            // The handler is removed before it is added, so right-clicks never stack it. The
            // five-second timer closes the menu.
            this.trayMenuTimer.Tick -= this.OnTrayMenuTimerTick;
            this.trayMenuTimer.Tick += this.OnTrayMenuTimerTick;
            this.trayMenuTimer.Interval = new System.TimeSpan(0, 0, 5);
            this.trayMenuTimer.Start();
        } else if (this.IsVisible) {
            this.LogTrace();
            this.Hide();
            if (this.trafficTimer.IsEnabled) {
                this.resumeTraffic = true;
                this.trafficTimer.Stop();
            }

            this.trayMenu.IsOpen = false;
        } else {
            this.LogTrace();
            this.trayMenu.IsOpen = false;
            this.Show();
            // Traffic sampling restarts only if a hide paused it.
            if (this.resumeTraffic) {
                this.resumeTraffic = false;
                this.trafficTimer.Start();
            }
        }

        this.LogTrace();
    }

    private void OnMenuExitClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        this.ExitApplication(sender, e);
    }

    private void OnWindowLoaded(object sender, System.Windows.RoutedEventArgs e) {
        // Places the window flush with the right edge and 6 pixels above the taskbar. For example,
        // with a 1920x1080 screen, a 400x300 window and a 40-pixel taskbar, Left is 1520 and Top
        // is 1080-300-40-6 = 734.
        this.Left = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - this.Width;
        this.Top = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height - this.Height -
                   (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Bottom -
                    System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Bottom) - 6.0;
    }

    /// <summary>
    /// Runs the command text through cmd.exe without a window and returns everything it writes to
    /// standard output. The call blocks the UI thread until the process closes its output and exits.
    /// </summary>
    private string RunCommand(string command) {
        var startInfo = new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c " + command) {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        var process = new System.Diagnostics.Process {
            StartInfo = startInfo
        };
        process.Start();
        // Output is read to the end before WaitForExit, because waiting first could block a child
        // whose output pipe is full.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        process.Dispose();
        return output;
    }

    /// <summary>
    /// The first tick makes the tray icon visible, with a balloon if any wireless interface exists.
    /// The timer keeps ticking until hostedConnection is known, and it then stops after one sync in
    /// either state.
    /// </summary>
    private void OnStatusTimerTick(object sender, System.EventArgs e) {
        if (!this.trayIcon.Visible) {
            this.trayIcon.Visible = true;
            if (this.CountWirelessInterfaces() > 0) {
                this.trayIcon.ShowBalloonTip(800, "WinHotSpot", " ", System.Windows.Forms.ToolTipIcon.Info);
            }
        }

        if (this.hostedConnection != null) {
            this.RunCommand(" netsh wlan show hostednetwork");
            // A connected hosted adapter locks the inputs and shows " " on the toggle. Otherwise
            // the toggle shows "", which ToggleHotspot reads as stopped.
            if (this.hostedProps.Status == NETCONLib.tagNETCON_STATUS.NCS_CONNECTED) {
                this.ToggleButton.IsEnabled = true;
                this.ToggleButton.Content = " ";
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                this.SsidTextBox.IsEnabled = false;
                this.PasswordTextBox.IsEnabled = false;
                this.ConnectionComboBox.IsEnabled = false;
                this.statusTimer.Stop();
            } else {
                this.ToggleButton.Content = "";
                this.ToggleButton.IsEnabled = true;
                this.SsidTextBox.IsEnabled = true;
                this.PasswordTextBox.IsEnabled = true;
                this.ConnectionComboBox.IsEnabled = true;
                this.statusTimer.Stop();
            }
        }
    }

    private int StartHostedNetwork() {
        this.LogTrace();
        // The SSID and key are read again from the box and the stored password at each start.
        this.hostedKey = this.password.Trim();
        this.ssid = this.SsidTextBox.Text.Trim();
        // Double quotes are removed from the SSID and key so that they cannot end the quoted netsh
        // arguments. For example My"Net becomes MyNet.
        var command = "netsh wlan set hostednetwork mode=allow ssid=\"" + this.ssid.Replace("\"", string.Empty) + "\" key=\"" + this.hostedKey.Replace("\"", string.Empty) + "\"";
        this.RunCommand(command);
        this.LogTrace();
        var output = this.RunCommand("netsh wlan start hostednetwork");
        // Returns 0 when the start output has more than two '.'-separated pieces and is longer
        // than 60 characters, and 1 otherwise. StartHotspot treats 1 as success, so short output
        // counts as started.
        var sentences = output.Split('.');
        if (sentences.Length > 2 && output.Length > 60) {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Once the hosted adapter reports disconnected, the toggle returns to "", the inputs are
    /// unlocked and the timer stops. The cursor is reset on every tick.
    /// </summary>
    private void OnConnectionTimerTick(object sender, System.EventArgs e) {
        if (this.hostedProps != null && this.hostedProps.Status == NETCONLib.tagNETCON_STATUS.NCS_DISCONNECTED) {
            this.ToggleButton.Content = "";
            this.ToggleButton.IsEnabled = true;
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            this.SsidTextBox.IsEnabled = true;
            this.PasswordTextBox.IsEnabled = true;
            this.ConnectionComboBox.IsEnabled = true;
            this.connectionTimer.Stop();
        }

        this.Cursor = System.Windows.Input.Cursors.Arrow;
    }

    /// <summary>
    /// Stops the hosted network and resets the toggle to "", which ToggleHotspot reads as stopped.
    /// </summary>
    private void StopHotspot() {
        this.RunCommand("netsh wlan stop hostednetwork");
        this.ToggleButton.Content = "";
        this.ToggleButton.IsEnabled = true;
        this.Cursor = System.Windows.Input.Cursors.Arrow;
        this.SsidTextBox.IsEnabled = true;
        this.PasswordTextBox.IsEnabled = true;
        this.ConnectionComboBox.IsEnabled = true;
        this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "", System.Windows.Forms.ToolTipIcon.Info);
    }

    /// <summary>
    /// selection is the combo box text, either the " PublicPrivate " sentinel or "Name::{GUID}".
    /// The sentinel disables sharing. Any other value enables public sharing on the matching
    /// adapter and private sharing on the hosted adapter.
    /// </summary>
    private void ConfigureSharing(string selection) {
        string selectedGuid;
        if (selection != " PublicPrivate ") {
            // The GUID is rebuilt from the text after the first '{'. For example "Eth::{AB-12}"
            // gives "{AB-12}". A connection name containing '{' would shift this.
            var parts = selection.Split('{');
            selectedGuid = "{" + parts[1];
        } else {
            selectedGuid = selection;
        }

        this.sharingManager = new NETCONLib.NetSharingManagerClass();
        // If any connection is already shared as public, that sharing is turned off first.
        foreach (NETCONLib.INetConnection connection in this.sharingManager.EnumEveryConnection) {
            this.sharingManager.get_NetConnectionProps(connection);
            this.LogTrace();
            var sharing = this.sharingManager.get_INetSharingConfigurationForINetConnection(connection);
            if (sharing.SharingEnabled && sharing.SharingConnectionType == NETCONLib.tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC) {
                this.LogTrace();
                sharing.DisableSharing();
                this.RunCommand("netsh wlan refresh hostednetwork");
            }
        }

        // The second pass selects either the adapter whose GUID matches or, with the sentinel,
        // every adapter.
        foreach (NETCONLib.INetConnection connection in this.sharingManager.EnumEveryConnection) {
            var props = this.sharingManager.get_NetConnectionProps(connection);
            this.LogTrace();
            if (props.Guid == selectedGuid || selection == " PublicPrivate ") {
                if (props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_LAN ||
                    props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_DIRECT ||
                    props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_ISDN ||
                    props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_PHONE ||
                    props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_PPPOE ||
                    props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_TUNNEL ||
                    props.MediaType == NETCONLib.tagNETCON_MEDIATYPE.NCM_BRIDGE) {
                    // Adapters that are disconnected are left untouched.
                    if (props.Status != NETCONLib.tagNETCON_STATUS.NCS_MEDIA_DISCONNECTED && props.Status != NETCONLib.tagNETCON_STATUS.NCS_DISCONNECTED) {
                        var sharing = this.sharingManager.get_INetSharingConfigurationForINetConnection(connection);
                        if (selection == " PublicPrivate " && sharing.SharingEnabled && sharing.SharingConnectionType == NETCONLib.tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC) {
                            this.LogTrace();
                            sharing.DisableSharing();
                            this.RunCommand("netsh wlan refresh hostednetwork");
                        } else {
                            if (selection != " PublicPrivate ") {
                                sharing.EnableSharing(NETCONLib.tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC);
                            }

                            this.LogTrace();
                        }
                    }
                }
            }

            // The hosted adapter is the private side of the sharing pair.
            if (this.hostedProps != null && props.Guid == this.hostedProps.Guid) {
                var sharing = this.sharingManager.get_INetSharingConfigurationForINetConnection(connection);
                if (selection == " PublicPrivate " && sharing.SharingEnabled &&
                    sharing.SharingConnectionType == NETCONLib.tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PRIVATE) {
                    this.LogTrace();
                    sharing.DisableSharing();
                    this.RunCommand("netsh wlan refresh hostednetwork");
                    // With the sentinel, turning off private sharing on the hosted adapter ends
                    // the method, and the final refresh below is skipped.
                    return;
                }

                if (selection != " PublicPrivate ") {
                    sharing.EnableSharing(NETCONLib.tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PRIVATE);
                }

                this.LogTrace();
            }
        }

        this.RunCommand("netsh wlan refresh hostednetwork");
    }

    private void StartHotspot() {
        this.LogTrace();
        // Sharing is configured before any check, so it is already applied even when the method
        // returns early below.
        this.ConfigureSharing(this.ConnectionComboBox.SelectedValue.ToString());
        // Without a hosted adapter the hotspot cannot start. Version 6.2 gets a balloon and a
        // refresh, and other versions get a yes/no prompt that can open Task Manager.
        if (this.hostedProps == null) {
            if (this.isWindows8 == 1) {
                this.trayIcon.ShowBalloonTip(800, "WinHotSpot", " ", System.Windows.Forms.ToolTipIcon.Warning);
                this.RunCommand("netsh wlan refresh hostednetwork");
            } else if (System.Windows.MessageBox.Show("    sampleuser2011 (example 1977 -a20 )?", "WinHotSpot",
                  System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand) ==
                       System.Windows.MessageBoxResult.Yes) {
                this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "   ",
                    System.Windows.Forms.ToolTipIcon.Info);
                System.Diagnostics.Process.Start("taskmgr", "/7");
            }

            return;
        }

        var output = this.RunCommand("ipconfig /all");
        var lines = output.Split('\n');
        if (lines[1].Contains("sampleuser2011") && lines[2].LastIndexOfAny(new[] {
                '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'
            }) == -1) {
            this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "example 1977 -a20 ", System.Windows.Forms.ToolTipIcon.Info);
            System.Diagnostics.Process.Start("winver");
            return;
        }

        // The toggle is disabled and a wait cursor is shown until a timer tick restores them.
        this.LogTrace();
        this.ToggleButton.IsEnabled = false;
        this.Cursor = System.Windows.Input.Cursors.Wait;
        // A disconnected hosted adapter is enabled before the network is started.
        if (this.hostedProps.Status == NETCONLib.tagNETCON_STATUS.NCS_DISCONNECTED) {
            this.SetAdapterEnabled(this.hostedProps.Name, 0, 1);
        }

        this.LogTrace();
        // statusTimer is restarted so that the controls follow the hosted adapter's state once the
        // start has taken effect.
        this.statusTimer.Start();
        this.LogTrace();
        // On success the inputs are locked and connectionTimer polls every 2 seconds for
        // disconnection.
        if (this.StartHostedNetwork() == 1) {
            this.SsidTextBox.IsEnabled = false;
            this.PasswordTextBox.IsEnabled = false;
            this.ConnectionComboBox.IsEnabled = false;
            this.connectionTimer.Tick += this.OnConnectionTimerTick;
            this.connectionTimer.Interval = new System.TimeSpan(0, 0, 2);
            this.connectionTimer.Start();
            this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "   ", System.Windows.Forms.ToolTipIcon.Info);
        } else {
            if (this.isWindows8 == 1) {
                this.trayIcon.ShowBalloonTip(800, "WinHotSpot", " ", System.Windows.Forms.ToolTipIcon.Warning);
                this.RunCommand("netsh wlan refresh hostednetwork");
            } else if (System.Windows.MessageBox.Show("    sampleuser2011 (example 1977 -a20 )?", "WinHotSpot",
                           System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand) ==
                       System.Windows.MessageBoxResult.Yes) {
                this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "   ",
                    System.Windows.Forms.ToolTipIcon.Info);
                System.Diagnostics.Process.Start("taskmgr", "/7");
            }

            // On failure the toggle stays disabled, and only the cursor is reset here. statusTimer
            // re-enables the toggle on its next tick if the hosted adapter is known.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        this.LogTrace();
    }

    private void ToggleHotspot() {
        // An empty Content means stopped. The running paths set " ", and the stop and unlock paths
        // set "".
        if ((string)this.ToggleButton.Content == "") {
            this.StartHotspot();
        } else {
            this.StopHotspot();
        }
    }

    private void OnToggleClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        this.CheckHostedNetwork();
        this.ToggleHotspot();
        this.CheckHostedNetwork();
    }

    /// <summary>
    /// Writes a closing line, closes the log writer and hides the tray icon so it does not stay in
    /// the notification area, then closes the window.
    /// </summary>
    private void ExitApplication(object sender, System.Windows.RoutedEventArgs e) {
        this.WriteTimestampedLog("WinHotSpot - Closed");
        this.logWriter.Close();
        this.trayIcon.Visible = false;
        this.Close();
    }

    private void OnExitClick(object sender, System.Windows.RoutedEventArgs e) {
        this.ExitApplication(sender, e);
    }

    private void OnMinimizeClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        // The window is only hidden, and traffic sampling is paused until the window is shown
        // again.
        this.Hide();
        if (this.trafficTimer.IsEnabled) {
            this.resumeTraffic = true;
            this.trafficTimer.Stop();
        }
    }

    /// <summary>
    /// Runs once. It reloads the adapters, enables the hosted adapter if it is disconnected, stops
    /// itself and reloads again so that the list shows the adapter after enabling.
    /// </summary>
    private void OnRefreshTimerTick(object sender, System.EventArgs e) {
        this.LoadConnections();
        if (this.hostedProps != null && this.hostedProps.Status == NETCONLib.tagNETCON_STATUS.NCS_DISCONNECTED) {
            this.SetAdapterEnabled(this.hostedProps.Name, 0, 1);
        }

        this.refreshTimer.Stop();
        this.LoadConnections();
    }

    private void OnMonitorClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        this.Cursor = System.Windows.Input.Cursors.Wait;
        // One second gives the wait cursor time to appear before the blocking reload runs.
        this.refreshTimer.Interval = new System.TimeSpan(0, 0, 1);
        this.refreshTimer.Start();
    }

    private void OnMaskPasswordChecked(object sender, System.Windows.RoutedEventArgs e) {
        // Checking the box stores the visible text as the password and shows asterisks instead.
        // Unchecking it shows the stored password again.
        if (this.MaskPasswordCheckBox.IsChecked == true) {
            this.password = this.PasswordTextBox.Text;
            // Writing the asterisks raises OnPasswordTextChanged, which takes its masking case and
            // keeps the stored characters.
            this.PasswordTextBox.Text = new string('*', this.password.Length);
        } else {
            // Writing the plain text raises OnPasswordTextChanged in unmasked mode, which stores
            // the text trimmed.
            this.PasswordTextBox.Text = this.password;
        }
    }

    private void OnMaskPasswordUnchecked(object sender, System.Windows.RoutedEventArgs e) {
        // Same logic as OnMaskPasswordChecked, so both events leave the box in the state of the
        // checkbox.
        if (this.MaskPasswordCheckBox.IsChecked == true) {
            this.LogTrace();
            this.password = this.PasswordTextBox.Text;
            this.PasswordTextBox.Text = new string('*', this.password.Length);
        } else {
            this.LogTrace();
            this.PasswordTextBox.Text = this.password;
        }
    }

    /// <summary>
    /// Rebuilds the real password while the box shows asterisks. The stored characters that the
    /// edit removed are dropped, and the characters it added are newly typed text, asterisks too:
    /// they are kept as is, and the stored index is held back so the following asterisks still line
    /// up with the old characters. Every other asterisk takes the stored character at the matching
    /// stored index.
    /// </summary>
    private void OnPasswordTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
        if (this.MaskPasswordCheckBox.IsChecked == true) {
            this.LogTrace();
            var shownText = this.PasswordTextBox.Text;
            var result = string.Empty;
            // Only the first change in the event is applied to the stored password.
            var change = System.Linq.Enumerable.First(e.Changes);
            // The mask itself, written over the whole box with one asterisk per stored character,
            // keeps every stored character.
            var masking = change.AddedLength == shownText.Length && shownText.Length == this.password.Length && shownText.Trim('*').Length == 0;
            var storedChars = (masking ? this.password : this.password.Remove(change.Offset, change.RemovedLength)).ToCharArray();
            var shownChars = shownText.ToCharArray();
            var shownIndex = 0;
            var storedIndex = 0;
            // Example: stored "abc" and shown "*X**" after typing X at 1 give a, X, b, c, so the
            // result is "aXbc"; deleting the middle of "abc" leaves "**" and gives "ac".
            while (shownIndex < shownText.Length) {
                if (!masking && shownIndex >= change.Offset && shownIndex < change.Offset + change.AddedLength) {
                    this.LogTrace();
                    result += shownChars[shownIndex];
                    // This cancels the increment below, so that newly typed characters do not use
                    // up a stored character.
                    storedIndex--;
                } else {
                    this.LogTrace();
                    result += storedChars[storedIndex];
                }

                shownIndex++;
                storedIndex++;
            }

            this.password = result;
            // Writing the mask raises this handler again. The text has the same length as password
            // and is all asterisks, so that pass takes the masking case.
            this.PasswordTextBox.Text = new string('*', this.password.Length);
            this.LogTrace();
        } else {
            this.LogTrace();
            // When unmasked, the box text is the password itself, with surrounding spaces removed.
            this.password = this.PasswordTextBox.Text.Trim();
        }

        // Trims both the box and the stored password to 62 characters. This relies on the two
        // strings having the same length at this point. The stored password is cut first, so the
        // masked pass that the box's cut raises sees the mask of the same length.
        if (this.PasswordTextBox.Text.Length > 62) {
            this.LogTrace();
            this.trayIcon.ShowBalloonTip(800, "WinHotSpot", " 62  ", System.Windows.Forms.ToolTipIcon.Info);
            this.password = this.password.Substring(0, 62);
            this.PasswordTextBox.Text = this.PasswordTextBox.Text.Substring(0, 62);
        }
    }

    private void OnHelpClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        System.Diagnostics.Process.Start("config.bat", "winsock");
        this.LogTrace();
    }

    private void OnWebsiteClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        System.Diagnostics.Process.Start("taskmgr", "/7");
        this.LogTrace();
    }

    private void OnSupportClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        System.Diagnostics.Process.Start("cmd", "/c netsh wlan stop hostednetw");
        this.LogTrace();
    }

    private void OnSsidTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
        // Limits the SSID to 31 characters. Writing the shorter text raises this handler again,
        // and that pass does nothing.
        if (this.SsidTextBox.Text.Length > 31) {
            this.trayIcon.ShowBalloonTip(800, "WinHotSpot", " 31  ", System.Windows.Forms.ToolTipIcon.Info);
            this.SsidTextBox.Text = this.SsidTextBox.Text.Substring(0, 31);
        }
    }

    private void OnTrayMenuInfoClick(object sender, System.Windows.RoutedEventArgs e) {
        this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "    (cmd) .", System.Windows.Forms.ToolTipIcon.Info);
        System.Diagnostics.Process.Start("winver");
    }

    private void OnTrayMenuFolderClick(object sender, System.Windows.RoutedEventArgs e) {
        this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "   C:\\Program Files\\WinHotSpot",
            System.Windows.Forms.ToolTipIcon.Info);
        System.Diagnostics.Process.Start("https://naver.com");
    }

    private void OnTrayMenuShowClick(object sender, System.Windows.RoutedEventArgs e) {
        this.LogTrace();
        this.trayMenu.IsOpen = false;
        this.Show();
        if (this.resumeTraffic) {
            this.resumeTraffic = false;
            this.trafficTimer.Start();
        }
    }

    private void OnWindowMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        if (e.ChangedButton == System.Windows.Input.MouseButton.Left) {
            this.DragMove();
        }
    }

    private void OnDetailsDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        System.Diagnostics.Process.Start("winver");
    }

    private void OnDetailsMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) { }

    private void OnRepositoryClick(object sender, System.Windows.RoutedEventArgs e) {
        System.Diagnostics.Process.Start("http://github.com/sample-owner/winhotspot");
    }

    private void OnDonationClick(object sender, System.Windows.RoutedEventArgs e) {
        System.Diagnostics.Process.Start("https://blog.example/242");
    }

    private void OnHelpMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.HelpHoverRect.Opacity = 0.3;
    }

    private void OnHelpMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
        this.HelpHoverRect.Opacity = 0;
    }

    private void OnWebsiteMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.WebsiteHoverRect.Opacity = 0.3;
    }

    private void OnWebsiteMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
        this.WebsiteHoverRect.Opacity = 0;
    }

    private void OnSupportMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.SupportHoverRect.Opacity = 0.3;
    }

    private void OnSupportMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
        this.SupportHoverRect.Opacity = 0;
    }

    private void OnRepositoryMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.RepositoryHoverRect.Opacity = 0.3;
    }

    private void OnRepositoryMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
        this.RepositoryHoverRect.Opacity = 0;
    }

    private void OnDonationMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.DonationHoverRect.Opacity = 0.3;
    }

    private void OnDonationMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
        this.DonationHoverRect.Opacity = 0;
    }

    private void OnStatsMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.StatsHoverRect.Opacity = 0.3;
    }

    private void OnStatsMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
        this.StatsHoverRect.Opacity = 0;
    }

    private void OnNoOpClick(object sender, System.Windows.RoutedEventArgs e) { }

    private void OnTrafficMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
        this.TrafficGrid.ToolTip = " ";
    }

    private void OnTrafficTimerTick(object sender, System.EventArgs e) {
        // Parses the fifth line of "netstat -e" for its first two runs of digits. The first run is
        // taken as received and the second as sent, so "Bytes   123   456" gives received 123 and
        // sent 456. Output of 100 characters or fewer is skipped.
        var output = this.RunCommand("netstat -e");
        if (output.Length > 100) {
            var lines = System.Linq.Enumerable.ToList(output.Split('\n'));
            var chars = System.Linq.Enumerable.ToArray(lines[4]);
            int start, end;
            // If the line has no digit, start reaches the line length and the Substring is empty,
            // which makes ToInt64 throw.
            for (start = 0; start < lines[4].Length; start++) {
                if (char.IsDigit(chars[start])) {
                    break;
                }
            }

            for (end = start; end < lines[4].Length; end++) {
                if (!char.IsDigit(chars[end])) {
                    break;
                }
            }

            var receivedText = lines[4].Substring(start, end - start);
            for (start = end; start < lines[4].Length; start++) {
                if (char.IsDigit(chars[start])) {
                    break;
                }
            }

            for (end = start; end < lines[4].Length; end++) {
                if (!char.IsDigit(chars[end])) {
                    break;
                }
            }

            var sentText = lines[4].Substring(start, end - start);
            var sent = System.Convert.ToInt64(sentText);
            var received = System.Convert.ToInt64(receivedText);
            // A stored value of zero means no previous sample exists, so the first tick only
            // records the baseline and shows no rate. Example: sent going from 1,000,000 to
            // 1,020,480 over a 2-second interval gives 10,240 per second, which FormatByteCount
            // shows as "10Kb/".
            if (this.lastSentBytes != 0) {
                // The divisor is trafficIntervalSeconds, which OnApplyIntervalClick keeps equal to
                // the timer period trafficTimerMs.
                this.DownloadRateLabel.Content = this.FormatByteCount(((sent - this.lastSentBytes) / this.trafficIntervalSeconds).ToString()) + "/";
            }

            if (this.lastReceivedBytes != 0) {
                // The first number feeds UploadRateLabel, and the second feeds DownloadRateLabel
                // above.
                this.UploadRateLabel.Content = this.FormatByteCount(((received - this.lastReceivedBytes) / this.trafficIntervalSeconds).ToString()) + "/";
            }

            // The totals are stored for the next tick's difference.
            this.lastSentBytes = sent;
            this.lastReceivedBytes = received;
        }
    }

    /// <summary>
    /// Parses value as a number and scales it by powers of 1024 with strict greater-than checks,
    /// rounding to 2 decimals. For example 1536 gives "1.5Kb", while exactly 1024 gives "1024byte".
    /// </summary>
    public string FormatByteCount(string value) {
        if (System.Convert.ToDouble(value) > 1073741824) {
            return System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(value) / 1073741824, 2)) + "Gb";
        }

        if (System.Convert.ToDouble(value) > 1048576) {
            return System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(value) / 1048576, 2)) + "Mb";
        }

        if (System.Convert.ToDouble(value) > 1024) {
            return System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(value) / 1024, 2)) + "Kb";
        }

        return value + "byte";
    }

    private void OnTrafficMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        // A right button press opens the interval panel filled with the current period and does
        // not toggle sampling.
        if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed) {
            this.IntervalTextBox.Text = this.trafficIntervalSeconds.ToString();
            this.IntervalPanel.Visibility = System.Windows.Visibility.Visible;
            return;
        }

        // Other presses toggle sampling. Opacity 0.2 marks running and 0.4 marks stopped.
        if (this.trafficTimer.IsEnabled) {
            this.trafficTimer.Stop();
            this.TrafficRect.Opacity = 0.4;
        } else {
            // The handler is removed before it is added, so repeated starts leave only one
            // subscription.
            this.trafficTimer.Tick -= this.OnTrafficTimerTick;
            this.trafficTimer.Tick += this.OnTrafficTimerTick;
            // The period is taken from trafficTimerMs, which OnApplyIntervalClick sets.
            this.trafficTimer.Interval = new System.TimeSpan(0, 0, 0, 0, this.trafficTimerMs);
            this.trafficTimer.Start();
            this.TrafficRect.Opacity = 0.2;
        }
    }

    private void OnApplyIntervalClick(object sender, System.Windows.RoutedEventArgs e) {
        var text = this.IntervalTextBox.Text.Trim();
        // Text that is not an int shows an error balloon and restores the current value.
        var parsed = int.TryParse(text, out var seconds);
        if (!parsed) {
            this.trayIcon.ShowBalloonTip(800, "WinHotSpot", "  ." + text, System.Windows.Forms.ToolTipIcon.Error);
            this.IntervalTextBox.Text = this.trafficIntervalSeconds.ToString();
            return;
        }

        // Only 1 to 60 seconds is accepted. It updates both period fields and the running timer,
        // and a value out of range restores the box and leaves the panel open.
        if (seconds >= 1 && seconds <= 60) {
            this.IntervalPanel.Visibility = System.Windows.Visibility.Hidden;
            this.trafficIntervalSeconds = seconds;
            this.trafficTimerMs = seconds * 1000;
            this.trafficTimer.Interval = new System.TimeSpan(0, 0, 0, 0, this.trafficTimerMs);
        } else {
            this.IntervalTextBox.Text = this.trafficIntervalSeconds.ToString();
        }
    }

    private string[] GetHostedNetworkLines() {
        // Returns the hosted-network output split on '\n', with any '\r' left in place.
        var output = this.RunCommand("netsh wlan show hostednetwork");
        return output.Split('\n');
    }

    /// <summary>
    /// Rebuilds the client list from the fixed layout of "netsh wlan show hostednetwork". Line 15 is
    /// expected to hold the client count after a colon, and the following lines hold one client
    /// each, beginning with its MAC address.
    /// </summary>
    private void OnRefreshClientsClick(object sender, System.Windows.RoutedEventArgs e) {
        var lines = this.GetHostedNetworkLines();
        // Removes entries from the front one at a time, emptying the same collection that
        // clientCollection exposes.
        var count = this.clients.Count;
        for (var i = 0; i < count; i++) {
            this.clients.RemoveAt(0);
        }

        // Output of 15 lines or fewer (a network that is not started) is treated as having no client
        // section. The tab header then keeps whatever text it had before.
        if (System.Linq.Enumerable.Count(lines) > 15) {
            var clientCountLine = lines[15];
            // The count is the text after the first colon of that line. If it does not parse, the
            // list stays empty and the header is not updated.
            if (int.TryParse(clientCountLine.Split(':')[1], out var clientCount)) {
                var found = 0;
                // The loop reads lines 16 onwards, one per reported client. The count comes from
                // the output itself, so the loop assumes the listing has at least that many lines.
                for (var i = 0; i < clientCount; i++) {
                    var clientLine = lines[16 + i].Trim();
                    var words = clientLine.Split(' ');
                    var mac = words[0];
                    // Colons become dashes to match how arp lists MAC addresses, for example
                    // "aa:bb" becomes "aa-bb".
                    mac = mac.Replace(':', '-');
                    // find /I matches the MAC in any letter case, and the first word of the output
                    // is taken as the client's IP.
                    var arpOutput = this.RunCommand(" arp -a | find /I \"" + mac + "\"");
                    var ip = arpOutput.Trim().Split(' ')[0];
                    // Clients with no arp entry are skipped, so found can be lower than the
                    // reported count.
                    if (ip.Trim() != string.Empty && mac.Trim() != string.Empty) {
                        this.clients.Add(new ClientInfo {
                            ClientMac = mac,
                            ClientIp = ip
                        });
                        found++;
                    }
                }

                this.ClientsTab.Header = $"  ({found} )";
            }
        }
    }

    private void OnOpenLinkClick(object sender, System.Windows.RoutedEventArgs e) {
        // Opens a window running "arp -a".
        System.Diagnostics.Process.Start("arp", "-a");
    }

    private void OnSettingsChecked(object sender, System.Windows.RoutedEventArgs e) {
        this.SettingsPanel.Visibility = System.Windows.Visibility.Visible;
    }

    private void OnSettingsUnchecked(object sender, System.Windows.RoutedEventArgs e) {
        this.SettingsPanel.Visibility = System.Windows.Visibility.Hidden;
    }

    private void OnAutoStartUnchecked(object sender, System.Windows.RoutedEventArgs e) {
        // Removes the WinHotSpot value from the current user's Run key if it exists.
        var runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run",
            true);
        if (runKey.GetValue("WinHotSpot") != null) {
            runKey.DeleteValue("WinHotSpot", false);
        }

        runKey.Close();
    }

    private void OnAutoStartChecked(object sender, System.Windows.RoutedEventArgs e) {
        // Adds the WinHotSpot value pointing at installedExePath only if it is missing, leaving an
        // existing value as it is.
        var runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run",
            true);
        if (runKey.GetValue("WinHotSpot") == null) {
            runKey.SetValue("WinHotSpot", this.installedExePath);
        }

        runKey.Close();
    }

    private static bool IsWireless(System.Net.NetworkInformation.NetworkInterface networkInterface) {
        return networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211;
    }

    /// <summary>
    /// Entry in the adapter combo box. ToString returns the text, so the list displays it and
    /// SelectedValue.ToString gives the text that ConfigureSharing parses.
    /// </summary>
    public sealed class ConnectionItem {
        private string text;
        private int index;

        public override string ToString() {
            return this.GetText();
        }

        public string GetText() {
            return this.text;
        }

        public void SetText(string text) {
            this.text = text;
        }

        /// <summary>
        /// Records the item's position in the list.
        /// </summary>
        public void SetIndex(int index) {
            this.index = index;
        }
    }
}
}
