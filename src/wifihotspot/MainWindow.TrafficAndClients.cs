/*
 * Samples interface byte counters from netstat on a dispatcher timer to show send and receive
 * rates, and lists hotspot clients by parsing arp output and querying nbtstat for each entry. The
 * timer handler keeps the previous counts in the shared bytesReceived and bytesSent fields, so a
 * rate appears only from the second tick onward. The speed button starts or stops that timer. A
 * right click instead opens a settings grid, whose refresh handler validates the divisor stored in
 * cursorIntervalMs. The remaining handlers toggle panel visibility and open a web page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using System.Windows.Forms;

using System.Windows.Markup;
using System.Diagnostics;

using MahApps.Metro.Controls;

namespace wifihotspot
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Splits the netstat output on single spaces and takes the first run of digits inside
        /// tokens 6 and 7. For example, a token "ab123\r" gives start 2 and end 5, so "123". A
        /// token with no digit yields an empty substring, which makes Convert.ToInt64 throw a
        /// FormatException.
        /// </summary>
        private void DispatcherTimerShowSpeed(object sender, EventArgs e)
        {
            string output = this.RunProcessOutput("netstat -e");
            // Output of 190 characters or fewer is skipped for this tick, leaving labels and
            // stored counts unchanged.
            if (output.Length > 190)
            {

                string data = output;
                List<string> list = data.Split(new char[] { ' ' }).ToList();
                // Counts the leading non-digit characters, so start points at the first digit.
                char[] chars = list[6].ToArray();
                int start = 0;
                for (int k = 0; k < list[6].Length; k++)
                {
                    if (Char.IsDigit(chars[k]))
                    {
                        break;
                    }
                    else
                    {
                        ++start;
                    }
                }
                // Extends end over the consecutive digits that follow start, stopping at the first
                // non-digit.
                int end = start;
                for (int k = end; k < list[6].Length; k++)
                {
                    if (!Char.IsDigit(chars[k]))
                    {
                        break;
                    }
                    else
                    {
                        ++end;
                    }
                }

                string firstCountText = list[6].Substring(start, end - start);

                // The second scan reads the next token from its own start.
                chars = list[7].ToArray();
                start = 0;
                for (int k = start; k < list[7].Length; k++)
                {
                    if (Char.IsDigit(chars[k]))
                    {
                        break;
                    }
                    else
                    {
                        ++start;
                    }
                }
                end = start;
                for (int k = end; k < list[7].Length; k++)
                {
                    if (!Char.IsDigit(chars[k]))
                    {
                        break;
                    }
                    else
                    {
                        ++end;
                    }
                }
                string secondCountText = list[7].Substring(start, end - start);

                // The second token feeds the received count and the first feeds the sent count.
                long secondCount = Convert.ToInt64(secondCountText);
                long firstCount = Convert.ToInt64(firstCountText);

                // A stored value of zero means no earlier sample. The label also updates only when
                // the counter grew, so an unchanged or reset counter leaves it as it was. For
                // example, 10000 then 60000 with cursorIntervalMs 1000 gives 50 by integer
                // division, which FormatRate turns into "50Kbps" before "Kbps" is appended.
                if (bytesReceived != 0 && bytesReceived < secondCount)
                {
                    InfoLabelOne.Content = this.FormatRate(((secondCount - bytesReceived) / (cursorIntervalMs)).ToString()) + "Kbps";
                }
                if (bytesSent != 0 && bytesSent < firstCount)
                {
                    InfoLabelTwo.Content = this.FormatRate(((firstCount - bytesSent) / (cursorIntervalMs)).ToString()) + "Kbps";
                }

                // Stored on every tick that passes the length check, even when no label was
                // updated, so the next difference is always against the latest sample.
                bytesReceived = secondCount;
                bytesSent = firstCount;
            }
        }

        public string FormatRate(string bytes)
        {
            if (Convert.ToDouble(bytes) > 1048576)
            {
                return string.Concat(Convert.ToString(Math.Round((Convert.ToDouble(bytes) / 1048576), 2)), "Gbps");

            }
            else if (Convert.ToDouble(bytes) > 1024)
            {
                return string.Concat(Convert.ToString(Math.Round((Convert.ToDouble(bytes) / 1024), 2)), "Mbps");
            }
            else if (Convert.ToDouble(bytes) > 1)
            {
                return string.Concat(Convert.ToString(Math.Round((Convert.ToDouble(bytes) / 1), 2)), "Kbps");
            }
            else if (Convert.ToDouble(bytes) == 0)
            {
                return string.Concat(bytes, "Kbps");
            }
            else
            {
                return string.Concat(bytes, "Kbps");
            }

        }

        /// <summary>
        /// A right button press opens the settings grid prefilled with the current divisor. Any
        /// other press toggles sampling on or off.
        /// </summary>
        private void speed_rec_button_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ClientNameBox.Text = cursorIntervalMs.ToString();
                SettingsGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (!dispatcherTimer.IsEnabled)
                {

                    
                    // Removing before adding keeps exactly one subscription, however often
                    // sampling is stopped and restarted.
                    dispatcherTimer.Tick -= new EventHandler(this.DispatcherTimerShowSpeed);
                    dispatcherTimer.Tick += new EventHandler(this.DispatcherTimerShowSpeed);
                    // intervalMicroseconds is passed as the milliseconds argument of the days,
                    // hours, minutes, seconds, milliseconds TimeSpan constructor.
                    dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, intervalMicroseconds);
                    dispatcherTimer.Start();
                    // Full opacity marks sampling as running, and half opacity marks it as
                    // stopped.
                    SpeedRecordRectangle.Opacity = 1;
                }
                else
                {
                    dispatcherTimer.Stop();
                    SpeedRecordRectangle.Opacity = 0.5;
                }
            }
        }
         

        /// <summary>
        /// Accepts integers from 200 to 10000 inclusive and then hides the grid. Non-integer text
        /// shows an error balloon and restores the old value. An out-of-range number such as 150
        /// restores the old value silently and leaves the grid open.
        /// </summary>
        private void refresh_but_Click(object sender, RoutedEventArgs e)
        {
            string value = ClientNameBox.Text.Trim();
            int number;
            bool result = int.TryParse(value, out number);
            if (result == false)
            {
                trayIcon.ShowBalloonTip(10, "Not A valid Number", "argh !!! " + value, ToolTipIcon.Error);
                ClientNameBox.Text = cursorIntervalMs.ToString();
                return;

            }
            else if (number >= 200 && number <= 10000)
            {
                SettingsGrid.Visibility = System.Windows.Visibility.Hidden;
                cursorIntervalMs = number;
            }
            else
            {
                ClientNameBox.Text = cursorIntervalMs.ToString();
            }



        }

        /// <summary>
        /// Splitting on each newline character separately means every CRLF also yields an empty
        /// element, and the caller's positional indexes count those elements.
        /// </summary>
        private string[] LoadClientEntries()
        {
            string stroutput = this.RunProcessOutput("arp -a");
            char[] chars = Environment.NewLine.ToCharArray();
            return stroutput.Split(chars);
        }

        private void Client_refresh_button_Click(object sender, RoutedEventArgs e)
        {
            string[] StrLines = LoadClientEntries();

            // Removes the first item once per existing item, which empties clients before it is
            // refilled.
            for (int i = clients.Count; i >= 1; i--)
            {
                clients.RemoveAt(0);
            }

            if (StrLines.Count() > 3)
            {
                var countLine = StrLines[3];

                int noofclient = 0;
                int rowCount;
                if (int.TryParse(countLine.Split(' ')[2], out rowCount))
                {
                    for (int i = 0; i < rowCount; i++)
                    {

                        // Reads rowCount consecutive lines starting at index 4. If fewer lines
                        // exist, the indexing throws.
                        var valueline = StrLines[4 + i].Trim();
                        var splitlines = valueline.Split(new char[] { ' ' });
                        var MacAddress = splitlines[0];
                        MacAddress = MacAddress.Replace("-", ":");
                        // Entries whose first token contains anything but hex digits, dots or
                        // colons are skipped without a nbtstat call.
                        if (!MacAddress.All(ch => Uri.IsHexDigit(ch) || ch == '.' || ch == ':'))
                        {
                            continue;
                        }
                        var nbtstatOutput = this.RunProcessOutput(string.Format("nbtstat -A {0}", MacAddress));
                        var IpIdentifiedAddress = nbtstatOutput.Trim();
                        // Takes the text between the first '[' and ']' of the nbtstat output.
                        // Output without '[' leaves one element, so index 1 throws.
                        var splitip = IpIdentifiedAddress.Split(new char[] { '[', ']' });
                        var ip = splitip[1];
                        if (!string.Empty.Equals(ip.Trim(), StringComparison.CurrentCulture))
                        {
                            if (!string.Empty.Equals(MacAddress.Trim(), StringComparison.CurrentCulture))
                            {
                                clients.Add(new Myclientclass { ClientMac = MacAddress.ToString(), ClientIp = ip.ToString() });

                                noofclient = noofclient + 1;
                            }
                        }
                    }

                    // With zero clients found, the header keeps whatever count it showed before.
                    if (noofclient > 0)
                    {
                        clientsTab.Header = string.Format("Client Info * {0}", noofclient.ToString());
                    }
                }
            }
        }

        private void goto_gmail_Click(object sender, RoutedEventArgs e)
        {
            // Opens the address through the system's default handler for web links.
            Process process = Process.Start(@"http://www.gmail.com");
        }

        /// <summary>
        /// Checking hides the details grid, and unchecking shows it again.
        /// </summary>
        private void hide_tools_Checked(object sender, RoutedEventArgs e)
        {
            DetailsGrid.Visibility = Visibility.Hidden;
        }

        private void hide_tools_Unchecked(object sender, RoutedEventArgs e)
        {
            DetailsGrid.Visibility = Visibility.Visible;
        }

        private void bootstart_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void bootstart_Checked(object sender, RoutedEventArgs e)
        {

        }

    }

}
