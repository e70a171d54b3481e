/*
 * Lets the user open a watch face JSON file, shows its text in an editable box, renders a preview
 * image of it, and writes edited text back to the same file. Opening runs Button_Click, then
 * OpenProject, then LoadThisWFace: Load reads and deserializes the file, and DefineResources loads
 * the images from the file's folder and renders them through ProcessResources. Edits go through
 * UpdateJSON, which reparses the text box and renders again; Save_Click writes only when that
 * succeeds. The chosen path in watchFilename and the text in jsonStr are shared by these steps, so
 * saving does nothing until a file has been opened.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows.Shapes;
using System.Drawing.Drawing2D;
using System.Drawing;
using WatchFace.Parser.Utils;
using System.IO;
using WatchFace.Parser;
using WatchFace.Parser.Models;
using Resources.Models;

namespace WFPreview
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static Reader reader { get; private set; }
        public static WatchFace.Parser.WatchFace watchFace { get; private set; }
        private void Loader_Click(object sender, RoutedEventArgs e)
        {
            // Show opens the window without blocking, so this window stays usable alongside it.
            var cloner = new Cloner();
            cloner.Show();
        }

        /// <summary>
        /// Null until a file is chosen in Button_Click; Save_Click returns early while it is null
        /// or empty.
        /// </summary>
        private string watchFilename = null;
        /// <summary>
        /// Holds the text last read from disk or last parsed from the text box; this is what
        /// Save_Click writes.
        /// </summary>
        private string jsonStr;
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(watchFilename))
                return;
            try
            {
                // Writing happens only when the edited text parses and the preview renders, so
                // text failing either check never reaches the file.
                if (UpdateJSON())
                {
                    // OpenWrite does not truncate an existing file, so deleting first keeps
                    // shorter text from leaving old trailing bytes behind.
                    File.Delete(watchFilename);
                    using (var fstrm = File.OpenWrite(watchFilename))
                    using (var strm = new StreamWriter(fstrm))
                    {
                        strm.Write(jsonStr);
                        strm.Flush();
                        MessageBox.Show("data saved");
                    }
                }
            } catch (Exception ex)
            {
                MessageBox.Show("Error saving file\n" + ex.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "WatchFace Json file|*.json";
            openFileDialog.DefaultExt = ".json";
            if (openFileDialog.ShowDialog() == true)
            {
                watchFilename = openFileDialog.FileName;
                OpenProject();
            }
        }

        private void OpenProject()
        {
            var file = watchFilename;
            // These checks only log; execution continues, and a missing file is reported when Load
            // fails to open it.
            bool isDirectory = Directory.Exists(file);
            bool isFile = File.Exists(file);
            if (!isDirectory && !isFile)
                Console.WriteLine("file not found: {0}", file);
            Console.WriteLine("opening {0}", file);
            string extension = System.IO.Path.GetExtension(file);
            try
            {
                // The string switch is case-sensitive, so a path ending in ".JSON" falls to the
                // default branch and is only logged.
                switch (extension)
                {
                    case ".json":
                        LoadThisWFace(file);
                        break;
                    default:
                        Console.WriteLine("missing or wrong parameter: {0}", extension);
                        Console.WriteLine("only .json files are supported");
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("error parsing" + ex.Message);
            }
        }

        private void LoadThisWFace(string file)
        {
            WatchFace.Parser.WatchFace wf = Load(file);
            // Load returns null after showing its own error, so nothing further is attempted.
            if (wf != null)
            {
                // Images are looked up in the folder that holds the JSON file.
                var directory = System.IO.Path.GetDirectoryName(file);
                try
                {
                    DefineResources(directory, wf);
                } catch (Exception)
                {
                    MessageBox.Show("Unable to load resourcesn\n");
                }
            }
        }

        private bool UpdateJSON()
        {
            WatchFace.Parser.WatchFace wf = null;
            string directory;
            try
            {
                // MissingMemberHandling.Error makes any property the model lacks a parse failure;
                // NullValueHandling.Ignore leaves members at their defaults where the JSON gives
                // null.
                wf = JsonConvert.DeserializeObject<WatchFace.Parser.WatchFace>(jsonContainer.Text, new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error,
                    NullValueHandling = NullValueHandling.Ignore
                });
                // Assigned only after the parse succeeds, so text that fails to parse leaves the
                // previous jsonStr in place.
                jsonStr = jsonContainer.Text;
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to reparse wf data. Reverting to file\n");
            }
            if (wf == null)
                return false;

            directory = System.IO.Path.GetDirectoryName(watchFilename);
            try
            {
                return DefineResources(directory, wf);
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to load resourcesn\n");
            }
            return false;
        }


        /// <summary>
        /// Loads the images the face refers to from the given folder, checks them, builds the
        /// parameters and renders the preview. Returns true only when the preview renders; errors
        /// are reported in message boxes and never propagate.
        /// </summary>
        private bool DefineResources(string directory, WatchFace.Parser.WatchFace wf)
        {
            try
            {
                // The inner catch reports failures while rendering, the outer one failures while
                // loading, verifying or converting; both show the same text.
                var resLoader = new ResourcesLoader(directory);
                resLoader.Process(wf, "");
                resLoader.verifyResources(wf);
                var parameters = ParametersConverter.Build(wf, "");
                try
                {
                    ProcessResources(parameters, resLoader.Images);
                    return true;
                } catch (Exception ex)
                {
                    MessageBox.Show("Unable to find resources\n" + ex.Message);
                }
            } catch (Exception ex)
            {
                MessageBox.Show("Unable to find resources\n" + ex.Message);
            }
            return false;
        }
        private WatchFace.Parser.WatchFace Load(string file)
        {
            try {
                using (var fstrm = File.OpenRead(file))
                using (var strm = new StreamReader(fstrm))
                {
                    jsonStr = strm.ReadToEnd();
                    jsonContainer.Text = jsonStr;
                    return JsonConvert.DeserializeObject<WatchFace.Parser.WatchFace>(jsonStr, new JsonSerializerSettings
                    {
                        MissingMemberHandling = MissingMemberHandling.Error,
                        NullValueHandling = NullValueHandling.Ignore
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("error parsing" + ex.Message);
                return null;
            }
        }

        private void ProcessResources(List<Parameter> parameters, List<BitmapList> images)
        {

            // The bitmap exists only to supply a Graphics whose DPI is copied onto every loaded
            // image, so all images carry one resolution before the preview is drawn.
            using (var screen = new Bitmap(126, 294))
            using (var graphics = System.Drawing.Graphics.FromImage(screen))
                foreach (var x in images)
                {
                    x.Bitmap.SetResolution(graphics.DpiX, graphics.DpiY);
                }

            // The cast requires CreateImage to return a Bitmap; the preview image is disposed once
            // its pixels have been copied into the BitmapImage.
            using (System.Drawing.Image previewImage = PreviewGenerator.CreateImage(parameters, images, new WatchState()))
                wfacePreview.Source = ToBitmapImage((System.Drawing.Bitmap)previewImage);
        }

        private BitmapImage ToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                // The bitmap is encoded as BMP into memory, and the position is reset so
                // BitmapImage reads from the start.
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Position = 0;

                var bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit read every pixel at once, so the stream can be disposed
                // when the using block ends while the returned image stays valid.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        private void UpdateJSON_Click(object sender, RoutedEventArgs e)
        {
            // The result is ignored because every failure has already been shown in a message box.
            UpdateJSON();
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            // Shutdown ends the whole application, including any Cloner windows that are open.
            Application.Current.Shutdown();
        }
    }
}
