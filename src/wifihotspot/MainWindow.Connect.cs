using System;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Bootstrap;
using MahApps.Metro.Controls;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using DataObject = System.Windows.DataObject;
using Expander = System.Windows.Controls.Expander;
using Point = System.Drawing.Point;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Threading.Timer;
namespace wifihotspot
{
    public partial class MainWindow : MetroWindow, System.Windows.Markup.IComponentConnector
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId - EmbeddedResourceReader.ReadInt32(1853))
            {
                case 0:
                    RootWindow = ((MainWindow)(target));
                    RootWindow.Closing += new System.ComponentModel.CancelEventHandler(Window_Closing);
                    return;
                case 1:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(MenuOpen);
                    return;
                case 2:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(MenuPath);
                    return;
                case 3:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(Menuuninstall);
                    return;
                case 4:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(MenuUpdate);
                    return;
                case 5:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(MenuAbout);
                    return;
                case 6:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(MenuClose);
                    return;
                case 7:
                    MainTabControl = ((MahApps.Metro.Controls.MetroAnimatedSingleRowTabControl)(target));
                    return;
                case 8:
                    HotspotTab = ((MahApps.Metro.Controls.MetroTabItem)(target));
                    return;
                case 9:
                    SafeModeToggle = ((MahApps.Metro.Controls.ToggleSwitch)(target));
                    this.SafeModeToggle.MouseEnter += new System.Windows.Input.MouseEventHandler(this.safemode_chkbox_MouseEnter);
                    this.SafeModeToggle.MouseLeave += new System.Windows.Input.MouseEventHandler(this.safemode_chkbox_MouseLeave);
                    this.SafeModeToggle.Checked += new System.EventHandler<System.Windows.RoutedEventArgs>(this.safemode_chkbox_Checked);
                    this.SafeModeToggle.Unchecked += new System.EventHandler<System.Windows.RoutedEventArgs>(this.safemode_chkbox_Unchecked);
                    return;
                case 10:
                    SafeModeLabel = ((System.Windows.Controls.Label)(target));
                    return;
                case 11:
                    SsidLabel = ((System.Windows.Controls.Label)(target));
                    return;
                case 12:
                    ssidTextBox = ((System.Windows.Controls.TextBox)(target));
                    this.ssidTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TxtHsNameTextChanged);
                    return;
                case 13:
                    passwordTextBox = ((System.Windows.Controls.TextBox)(target));
                    this.passwordTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TxtHsPassTextChanged);
                    return;
                case 14:
                    ChangeColorButton = ((System.Windows.Controls.Button)(target));
                    this.ChangeColorButton.Click += new System.Windows.RoutedEventHandler(this.but_chabg_col_Click);
                    return;
                case 15:
                    HotspotToggle = ((MahApps.Metro.Controls.ToggleSwitch)(target));
                    this.HotspotToggle.Click += new System.EventHandler<System.Windows.RoutedEventArgs>(this.ButtonClick1);
                    this.HotspotToggle.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Button_startstop_MouseEnter);
                    this.HotspotToggle.MouseLeave += new System.Windows.Input.MouseEventHandler(this.Button_startstop_MouseLeave);
                    return;
                case 16:
                    adapterComboBox = ((System.Windows.Controls.ComboBox)(target));
                    return;
                case 17:
                    PasswordLabel = ((System.Windows.Controls.Label)(target));
                    return;
                case 18:
                    RefreshButton = ((System.Windows.Controls.Button)(target));
                    this.RefreshButton.Click += new System.Windows.RoutedEventHandler(this.ButtonRefreshClick);
                    this.RefreshButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.button_refresh_MouseEnter);
                    this.RefreshButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.button_refresh_MouseLeave);
                    return;
                case 19:
                    HideCheckButton = ((System.Windows.Controls.Button)(target));
                    this.HideCheckButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.chk_hide_MouseEnter);
                    this.HideCheckButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.chk_hide_MouseLeave);
                    this.HideCheckButton.Click += new System.Windows.RoutedEventHandler(this.chk_hideb_Click);
                    return;
                case 20:
                    HideCheckButtonTwo = ((System.Windows.Controls.Button)(target));
                    this.HideCheckButtonTwo.MouseEnter += new System.Windows.Input.MouseEventHandler(this.chk_hide_MouseEnter);
                    this.HideCheckButtonTwo.MouseLeave += new System.Windows.Input.MouseEventHandler(this.chk_hide_MouseLeave);
                    this.HideCheckButtonTwo.Click += new System.Windows.RoutedEventHandler(this.chk_hideb_Click);
                    return;
                case 21:
                    HideToggle = ((MahApps.Metro.Controls.ToggleSwitch)(target));
                    this.HideToggle.Checked += new System.EventHandler<System.Windows.RoutedEventArgs>(this.ChkHideChecked);
                    this.HideToggle.Unchecked += new System.EventHandler<System.Windows.RoutedEventArgs>(this.ChkHideUnchecked);
                    this.HideToggle.MouseEnter += new System.Windows.Input.MouseEventHandler(this.chk_hide_MouseEnter);
                    this.HideToggle.MouseLeave += new System.Windows.Input.MouseEventHandler(this.chk_hide_MouseLeave);
                    this.HideToggle.Click += new System.EventHandler<System.Windows.RoutedEventArgs>(this.chk_hide_Click);
                    return;
                case 22:
                    DetailsExpander = ((System.Windows.Controls.Expander)(target));
                    this.DetailsExpander.Collapsed += new System.Windows.RoutedEventHandler(this.Expander_Collapsed);
                    this.DetailsExpander.Expanded += new System.Windows.RoutedEventHandler(this.Expander_Expanded);
                    this.DetailsExpander.MouseEnter += new System.Windows.Input.MouseEventHandler(this.hide_tools_MouseEnter);
                    this.DetailsExpander.MouseLeave += new System.Windows.Input.MouseEventHandler(this.hide_tools_MouseLeave);
                    this.DetailsExpander.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.hide_tools_MouseDown);
                    return;
                case 23:
                    DetailsGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 24:
                    AdapterButton = ((System.Windows.Controls.Button)(target));
                    this.AdapterButton.Click += new System.Windows.RoutedEventHandler(this.ButtonAdapterClick);
                    this.AdapterButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.button_adapter_MouseEnter);
                    this.AdapterButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.button_adapter_MouseLeave);
                    return;
                case 25:
                    RepairButton = ((System.Windows.Controls.Button)(target));
                    this.RepairButton.Click += new System.Windows.RoutedEventHandler(this.ButtonRepairClick1);
                    this.RepairButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.button_repair_MouseEnter);
                    this.RepairButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.button_repair_MouseLeave);
                    return;
                case 26:
                    AdhocButton = ((System.Windows.Controls.Button)(target));
                    this.AdhocButton.Click += new System.Windows.RoutedEventHandler(this.ButtonAdhocClick);
                    this.AdhocButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.button_adhoc_MouseEnter);
                    this.AdhocButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.button_adhoc_MouseLeave);
                    return;
                case 27:
                    SpeedGrid = ((System.Windows.Controls.Grid)(target));
                    this.SpeedGrid.MouseEnter += new System.Windows.Input.MouseEventHandler(this.speed_grid_MouseEnter);
                    return;
                case 28:
                    InfoLabelOne = ((System.Windows.Controls.Label)(target));
                    return;
                case 29:
                    InfoLabelTwo = ((System.Windows.Controls.Label)(target));
                    return;
                case 30:
                    InfoLabelThree = ((System.Windows.Controls.Label)(target));
                    return;
                case 31:
                    InfoLabelFour = ((System.Windows.Controls.Label)(target));
                    return;
                case 32:
                    SpeedRecordRectangle = ((System.Windows.Shapes.Rectangle)(target));
                    this.SpeedRecordRectangle.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.speed_rec_button_MouseDown);
                    this.SpeedRecordRectangle.MouseEnter += new System.Windows.Input.MouseEventHandler(this.speed_rec_button_MouseEnter);
                    this.SpeedRecordRectangle.MouseLeave += new System.Windows.Input.MouseEventHandler(this.speed_rec_button_MouseLeave);
                    return;
                case 33:
                    SettingsGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 34:
                    RefreshConfigButton = ((System.Windows.Controls.Button)(target));
                    this.RefreshConfigButton.Click += new System.Windows.RoutedEventHandler(this.refresh_but_Click);
                    return;
                case 35:
                    ClientLabel = ((System.Windows.Controls.Label)(target));
                    return;
                case 36:
                    ClientNameBox = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 37:
                    BootStartToggle = ((MahApps.Metro.Controls.ToggleSwitch)(target));
                    this.BootStartToggle.Unchecked += new System.EventHandler<System.Windows.RoutedEventArgs>(this.bootstart_Unchecked);
                    this.BootStartToggle.Checked += new System.EventHandler<System.Windows.RoutedEventArgs>(this.bootstart_Checked);
                    this.BootStartToggle.MouseEnter += new System.Windows.Input.MouseEventHandler(this.bootstart_MouseEnter);
                    this.BootStartToggle.MouseLeave += new System.Windows.Input.MouseEventHandler(this.bootstart_MouseLeave);
                    this.BootStartToggle.Click += new System.EventHandler<System.Windows.RoutedEventArgs>(this.bootstart_Click);
                    return;
                case 38:
                    clientsTab = ((MahApps.Metro.Controls.MetroTabItem)(target));
                    return;
                case 39:
                    ClientGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 40:
                    ClientRefreshButton = ((System.Windows.Controls.Button)(target));
                    this.ClientRefreshButton.Click += new System.Windows.RoutedEventHandler(this.Client_refresh_button_Click);
                    return;
                case 41:
                    NetworkTab = ((MahApps.Metro.Controls.MetroTabItem)(target));
                    return;
                case 42:
                    NetworkGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 43:
                    RefreshNetworkButton = ((System.Windows.Controls.Button)(target));
                    this.RefreshNetworkButton.Click += new System.Windows.RoutedEventHandler(this.RefreshNetworkClick);
                    return;
                case 44:
                    ClientListView = ((System.Windows.Controls.ListView)(target));
                    return;
                case 45:
                    AboutTab = ((MahApps.Metro.Controls.MetroTabItem)(target));
                    return;
                case 46:
                    TwButton = ((System.Windows.Controls.Button)(target));
                    this.TwButton.Click += new System.Windows.RoutedEventHandler(this.TwbuttonClick);
                    this.TwButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.twbutton_MouseEnter);
                    this.TwButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.twbutton_MouseLeave);
                    return;
                case 47:
                    GpButton = ((System.Windows.Controls.Button)(target));
                    this.GpButton.Click += new System.Windows.RoutedEventHandler(this.gpbuttonClick);
                    this.GpButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.gpbutton_MouseEnter);
                    this.GpButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.gpbutton_MouseLeave);
                    return;
                case 48:
                    FbButton = ((System.Windows.Controls.Button)(target));
                    this.FbButton.Click += new System.Windows.RoutedEventHandler(this.FbbuttonClick);
                    this.FbButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.fbbutton_MouseEnter);
                    this.FbButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.fbbutton_MouseLeave);
                    return;
                case 49:
                    CnetButton = ((System.Windows.Controls.Button)(target));
                    this.CnetButton.Click += new System.Windows.RoutedEventHandler(this.cnet_Click);
                    this.CnetButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.cnet_MouseEnter);
                    this.CnetButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.cnet_MouseLeave);
                    return;
                case 50:
                    SoftonicButton = ((System.Windows.Controls.Button)(target));
                    this.SoftonicButton.Click += new System.Windows.RoutedEventHandler(this.softonic_Click);
                    this.SoftonicButton.MouseEnter += new System.Windows.Input.MouseEventHandler(this.softonic_MouseEnter);
                    this.SoftonicButton.MouseLeave += new System.Windows.Input.MouseEventHandler(this.softonic_MouseLeave);
                    return;
                default:
                    this.FeatureEnabled = EmbeddedResourceReader.ReadInt32(1857) != 0;
                    return;
            }
        }

        public class ComboboxItem
        {
            public string Text { get; set; }
            public object Value { get; set; }


            public override string ToString()
            {
                return Text;
            }
        }

        private bool IsAccentMatch(MahApps.Metro.Accent accent)
        {
            return StringEqualityHelper.AreEqual(accent.Name, accentNames[accentIndex]);
        }

        private static bool IsMatchingInterfaceType(NetworkInterface nic)
        {
            return (int)nic.NetworkInterfaceType == EmbeddedResourceReader.ReadInt32(1861);
        }
    }
}
