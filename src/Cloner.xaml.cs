/*
 * Copies the 87-byte header of one watch face file onto another, leaving the rest of the target
 * file as it was. Two picker handlers store the chosen source and destination paths in shared
 * properties, and Clone reads both, so both files must be picked first. Clone checks that each
 * file starts with the ASCII tag FILE, builds the new destination header from the source header,
 * and writes it over the start of the destination.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace WFPreview
{
    public partial class Cloner : Window
    {
        /// <summary>
        /// Full paths set by the picker handlers and read by Clone; null until a file is chosen.
        /// </summary>
        string src { get; set; }
        string dest { get; set; }
        /// <summary>
        /// Filled by Clone: the source header is kept as read, and the destination header is
        /// rebuilt from it.
        /// </summary>
        byte[] srcHeader { get; set; }
        byte[] destHeader { get; set; }

        public Cloner()
        {
            InitializeComponent();
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".bin"; // Default file extension
            dlg.Filter = "Watch Face files|*.bin|Old Amazfit Watch Face files|*.face|Amazfit Watch Face Files|*.bwf|Any|*.*";

            // Show open file dialog box
            if (dlg.ShowDialog() == true)
            {
                src = dlg.FileName;
                FromWF.Text = System.IO.Path.GetFileName(src);
            }
        }

        private void Click2(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".bin"; // Default file extension
            dlg.Filter = "Watch Face files|*.bin|Old Amazfit Watch Face files|*.face|Amazfit Watch Face Files|*.bwf|Any|*.*";

            // Show open file dialog box
            if (dlg.ShowDialog() == true)
            {
                dest = dlg.FileName;
                ToWF.Text = System.IO.Path.GetFileName(dest);
            }
        }

        private void Clone(object sender, RoutedEventArgs e)
        {
            // File.Exists is false for a null path, so cloning before picking a file stops here.
            if (!File.Exists(src))
            {
                MessageBox.Show("ERROR: IN TO WF");
                return;
            }

            if (!File.Exists(dest))
            {
                MessageBox.Show("ERROR: IN TO WF");
                return;
            }

            try
            {
                using (FileStream fs = File.OpenRead(src))
                {
                    byte[] header = new byte[87];
                    fs.Read(header, 0, 87);
                    if (Encoding.ASCII.GetString(header, 0, 4) != "FILE")
                    {
                        MessageBox.Show("Not A bins file");
                        return;
                    }

                    srcHeader = header;
                    fs.Flush();
                }

                using (FileStream fs = File.OpenRead(dest))
                {
                    byte[] header = new byte[87];
                    fs.Read(header, 0, 87);
                    if (Encoding.ASCII.GetString(header, 0, 4) != "FILE")
                    {
                        MessageBox.Show("Not A bins file");
                        return;
                    }

                    destHeader = header;
                    // Destination byte 83 survives: CopyTo overwrites all 87 bytes with the source
                    // header, then this saved value is put back, so with 5 in the source and 9 in
                    // the destination at offset 83, the result keeps 9.
                    byte keptByte = destHeader[83];
                    srcHeader.CopyTo(destHeader, 0);

                    destHeader[83] = keptByte;
                    fs.Flush();
                }

                // OpenWrite starts at offset 0 and does not truncate, so only the first 87 bytes
                // change.
                using (FileStream fs = File.OpenWrite(dest))
                {
                    fs.Write(destHeader, 0, 87);
                    MessageBox.Show("Done.");
                    fs.Flush();
                    this.Close();
                }
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }
    }
}
