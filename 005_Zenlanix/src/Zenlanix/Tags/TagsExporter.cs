/*
 * Imports and exports the current tag library as a three-column CSV file (TagGroup, TagName,
 * Favorite). Each operation first disables the import and export buttons, then gets a path from a
 * native file dialog, or from an ITagsExporter when one is set. The path is stored in _fileName,
 * and the task runs shortly after through Invoke by name. The task sets _jobMessage and
 * _isJobSuccessful, then queues JobEnded on UnityMainThreadDispatcher, which shows the message,
 * re-enables the buttons and redraws the tags. Import merges rows into TagManager and rebuilds the
 * TagLibraryVisualizer.
 */
using Zenlanix.Tools;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Tags
{
    public class TagsExporter : MonoBehaviour
    {
        [SerializeField] TMP_Text _textCSVMessage = null;
        [SerializeField] Button _buttonExport = null;
        [SerializeField] Button _buttonImport = null;
       

        private const float TimeToDisplayTextTime = 5.0F;
        private const float ShortDelay = 0.01F;
        private const string LangKeyImportedSingle = "IMPORTED {0} TAG FROM {1}";
        private const string LangKeyImportedMultiple = "IMPORTED {0} TAGS FROM {1}";
        private const string LangExportedTagsToSingle = "EXPORTED {0} TAG TO {1}";
        private const string LangExportedTagsToMultiple = "EXPORTED {0} TAGS TO {1}";
        private const string LangExportingTagsToFile = "ExportingTagsToFile";
        private const string LangImportingFromFile = "ImportingFromFile";
        private const string LangExportTags = "ExportTags";
        private const string LangImportTags = "ImportTags";
        private const string LangCsvDataFiles = "CSVDataFiles";
        private const string LangTagExportOverwrite = "TAGEXPORTOVERWRITE";
        private const string ErrorMessage = "ERROR: check saved file (.CSV); or check file formatting and title (TagGroup, TagName, Favorite)";
        private const string CsvHeaderContent = "TagGroup,TagName,Favorite\r\n";
        private const string DialogResultYes = "YES";
        private const string CsvDateFormat = "yyyyMMdd";
        private const string DialogResultCaption = "Overwrite File";
        private const string DialogResultType = "YesNo";
        private const string ImportTaskMethodName = "ImportTask";
        private const string ExportTaskMethodName = "ExportTask";
        private const string FileExtention = "csv";
        private const string MobileTagContainerPath = "Mobile/Containers/Data/Files";
        private const string SharingViolationMessage = "sharing violation";
        private const string SharingViolationJobMessage = "File is open in another program. Please close it and try again";
        /// <summary>
        /// Separators used when reading: _newLine splits the file into rows, and SplitRow takes its
        /// comma character from _comma.
        /// </summary>
        private string[] _comma = { "," };
        private string[] _newLine = { "\r\n" };
        
        /// <summary>
        /// Found in the scene on Awake, and looked up again on OnEnable while still null;
        /// ImportTask calls its ResetVisualization only when it was found.
        /// </summary>
        private TagLibraryVisualizer _tlv = null;
        private Task _task = null;
        /// <summary>
        /// Written by ImportTask or ExportTask and read by JobEnded to choose the message color;
        /// _jobMessage holds the text shown.
        /// </summary>
        private bool _isJobSuccessful = false;
        /// <summary>
        /// Set by DoImport or DoExport before the task is invoked; both tasks read the path from
        /// here.
        /// </summary>
        private string _fileName = null;
        private string _jobMessage = null;
        /// <summary>
        /// When set, OnImport and OnExport use its picker and share flow instead of the file
        /// dialog, and the import message names MobileTagContainerPath instead of the file path.
        /// </summary>
        private ITagsExporter _tagsExporter;

        void Awake()
        { 
            _tlv = FindObjectOfType<TagLibraryVisualizer>();
            // The status text starts hidden; DoImport and DoExport show it.
            HideTextCSVMessage();
        }

        void OnEnable()
        {
            if (_tlv == null) _tlv = FindObjectOfType<TagLibraryVisualizer>();
        }

        public void OnImport()
        {
            // The buttons stay disabled until the user cancels, the share callback fires or
            // JobEnded runs.
            DisableButtons();
            if (_tagsExporter != null)
            {
                // A false result means no file was chosen, so only the buttons are restored.
                _tagsExporter.OnImport((res, path) => {
                    if (res == true)
                        DoImport(path);
                    else
                        EnableButtons();
                });
                return;
            }
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);
            // The filter holds the localized display name and a pattern, separated by null
            // characters and ended by two.
            ofn.filter = LanguageProcessor.GetString(LangCsvDataFiles)+"\0*.*\0\0";
            // A 256-character buffer that the dialog fills with the chosen path; maxFile passes
            // its size.
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.initialDir = Application.dataPath;
            ofn.title = LanguageProcessor.GetString(LangImportTags);
            ofn.defExt = FileExtention;
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
            // On success ofn.file holds the selected path, which DoImport stores for ImportTask.
            if (DllTest.GetOpenFileName(ofn))
            {
                DoImport(ofn.file);
            } else
            {
                EnableButtons();
            }
        }

        public void OnExport()
        {
            DisableButtons();

            if (_tagsExporter != null)
            {
                // WriteCsvFile writes the file synchronously before sharing; this path skips
                // ExportTask and JobEnded, so the share callback itself restores the buttons.
                _tagsExporter.OnExport(WriteCsvFile(), (shareResult) =>
                {
                    EnableButtons();
                });

                return;
            }

            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = LanguageProcessor.GetString(LangCsvDataFiles) + "\0*.csv\0\0";
            char[] chars = new char[256];
            // The save dialog opens with a suggested name of tags_, the current date as yyyyMMdd
            // and the csv extension, copied into the 256-character buffer.
            var fileNameWithDateTime = $"tags_{DateTime.Now.ToString(CsvDateFormat)}.{FileExtention}";
            for (var i = 0; i < fileNameWithDateTime.Length; i++) chars[i] = fileNameWithDateTime[i];
            ofn.file = new string(chars);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.initialDir = Application.dataPath;
            ofn.title = LanguageProcessor.GetString(LangExportTags);
            ofn.defExt = FileExtention;
            ofn.flags = 0x00080000 | 0x00000800 | 0x00000200 | 0x00000008;
            if (DllTest.GetSaveFileName(ofn))
            {
                // An existing file is written only after the user answers Yes in
                // ExportConfirmOverwrite.
                if (File.Exists(ofn.file))
                {
                    ExportConfirmOverwrite(ofn.file);
                }
                else
                {
                    DoExport(ofn.file);
                }
            } else
            {
                EnableButtons();
            }
        }

        public void JobEnded()
        {
            // Runs after either task through the main-thread dispatcher and relies on the task
            // having set _jobMessage and _isJobSuccessful.
            _textCSVMessage.text = _jobMessage;
            if (_isJobSuccessful)
            {
                _textCSVMessage.color = new Color(0/255F, 179/255F, 254/255F);
            } else
            {
                _textCSVMessage.color = Color.red;
            }
            // The message fades, then HideTextCSVMessage is called by name after
            // TimeToDisplayTextTime seconds.
            _textCSVMessage.GetComponent<TextFade>().Fade();

            Invoke("HideTextCSVMessage", TimeToDisplayTextTime);
            _buttonExport.interactable = true;
            _buttonImport.interactable = true;
            // Redraws the tags of the first TagVisualizer found, so imported tags appear.
            FindObjectOfType<TagVisualizer>().InstantiateTagGroupTags();
        }

        public void JobUpdate()
        {
            _textCSVMessage.text = _jobMessage;
        }

        private void DoImport(string file)
        {
            _textCSVMessage.gameObject.SetActive(true);
            _textCSVMessage.text = LanguageProcessor.GetString(LangImportingFromFile) + $" {Path.GetFileName(file)}";
            _fileName = file;
            // Invoke calls ImportTask by name after ShortDelay, so the method name must match
            // ImportTaskMethodName.
            Invoke(ImportTaskMethodName, ShortDelay);
        }

        /// <summary>
        /// Passing true shows the message and the default false hides it; DoExport passes true.
        /// </summary>
        private void HideTextCSVMessage(bool activate = false)
        {
            _textCSVMessage.gameObject.SetActive(activate);
        }

        private void DoExport(string file)
        {
            HideTextCSVMessage(true);
            _textCSVMessage.text = LanguageProcessor.GetString(LangExportingTagsToFile) +$" {Path.GetFileName(file)}";
            _fileName = file;
            Invoke(ExportTaskMethodName, ShortDelay);
        }

        private void ImportTask()
        {
            try
            {
                string text = File.ReadAllText(_fileName);
                var dataRowList = new System.Collections.Generic.List<TagImportDataRow>();
                // Rows are split on CRLF with empty rows dropped, and Skip(1) discards the header,
                // so a file holding only the header gives zero rows; a row Work,Meeting,True
                // becomes group Work, tag Meeting, Favorite true.
                string[] lines = text.Split(_newLine, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
                bool favorite = false;

                for (int i = 0; i < lines.Length; i++) 
                {
                    string[] tokens = SplitRow(lines[i]);
                    // favorite is declared outside the loop, so a row with only two columns takes the
                    // previous row's Favorite value; a row with a single column throws on
                    // tokens[1].
                    if (tokens.Length > 2) {
                        // bool.TryParse accepts True or False in any letter case, which matches
                        // how ExportTask writes the column; anything else logs an error and stores
                        // false.
                        if (!bool.TryParse(tokens[2], out favorite)) {
                            favorite = false;
                            Logger.LogError($"Unable to parse tag line: {lines[i]}");
                        }
                    }
                    TagImportDataRow dataRow = new TagImportDataRow
                    {
                        GroupName = tokens[0],
                        TagName = tokens[1],
                        Favorite = favorite
                    };
                    dataRowList.Add(dataRow);
                }
                int tagCount = dataRowList.Count();
                // With no data rows, JobEnded is queued without merging or rebuilding the
                // visualization.
                if (tagCount < 1)
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        JobEnded();
                    });
                    return;
                }

                // MergeData creates missing groups and adds only tags whose names are new to their
                // group, ignoring case; the count reported is the number of rows read, duplicates
                // included.
                TagManager.MergeData(dataRowList.ToArray());
                _tlv?.ResetVisualization();
                // A count of exactly 1 picks the singular message; a count of 0 never reaches this
                // line.
                var langKey = tagCount == 1 ? LangKeyImportedSingle : LangKeyImportedMultiple;
                if (_tagsExporter != null)
                {
                    _jobMessage = LanguageProcessor.GetStringWithTokens(langKey, new System.Collections.Generic.List<string> { $"{tagCount}", MobileTagContainerPath });
                }
                else
                {
                    _jobMessage = LanguageProcessor.GetStringWithTokens(langKey, new System.Collections.Generic.List<string> { $"{tagCount}", $"{_fileName}" });
                }
                _isJobSuccessful = true;
            }
            catch (System.Exception e)
            {
                _isJobSuccessful = false;
                Logger.LogError(e.Message);
                // The exception text is lowercased before matching, so any casing of sharing
                // violation selects the close-the-file message; every other failure shows
                // ErrorMessage.
                if(e.Message.ToLower().Contains(SharingViolationMessage))
                {
                    _jobMessage = LanguageProcessor.GetString(SharingViolationJobMessage);
                } else
                {
                    _jobMessage = ErrorMessage;
                }
            }

            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                JobEnded();
            });
        }

        private void ExportTask()
        {
            try
            {
                // The header row comes first; ImportTask skips it when the file is read back.
                StringBuilder outputText = new StringBuilder(CsvHeaderContent);
                var tagGroups = TagManager.CurrentLibrary.GetTagGroups();
                int tagCount = 0;
                for (int i = 0; i < tagGroups.Count; i++)
                {
                    TagGroup tagGroup = tagGroups[i];
                    for (int j = 0; j < tagGroup.tags.Count; j++)
                    {
                        Tag tag = tagGroup.tags[j];
                        // A name holding a comma or a quote is quoted, so SplitRow reads it back
                        // whole when the file is imported again.
                        outputText.Append($"{CsvField(tagGroup.GetName())},{CsvField(tag.name)},{tag.Favorite}\r\n");
                        tagCount++;
                    }
                }
                
                // WriteAllText replaces any existing file; when the file already existed, the
                // overwrite was confirmed in ExportConfirmOverwrite.
                File.WriteAllText(_fileName, outputText.ToString());
                var langKey = tagCount == 1 ? LangExportedTagsToSingle : LangExportedTagsToMultiple;
                _jobMessage = LanguageProcessor.GetStringWithTokens(langKey, new System.Collections.Generic.List<string> { $"{tagCount}", $"{_fileName}" });
                _isJobSuccessful = true;
            }
            catch (System.Exception e)
            {
                _isJobSuccessful = false;
                // On failure the raw exception message is shown.
                _jobMessage = e.Message;
            }

            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                JobEnded();
            });
        }

        /// <summary>
        /// Builds the same rows as ExportTask, writes them to persistentDataPath under the dated
        /// name and returns that path for the share flow; a second export on the same day replaces
        /// the earlier file.
        /// </summary>
        private string WriteCsvFile()
        {
            StringBuilder outputText = new StringBuilder(CsvHeaderContent);
            foreach (var tagGroup in TagManager.CurrentLibrary.GetTagGroups())
            {
                foreach (var tag in tagGroup.tags)
                {
                    outputText.Append($"{CsvField(tagGroup.GetName())},{CsvField(tag.name)},{tag.Favorite}\r\n");
                }
            }

            var fileNameWithDateTime = $"tags_{DateTime.Now.ToString(CsvDateFormat)}.{FileExtention}";
            var filePath = Application.persistentDataPath + $"/{fileNameWithDateTime}";
            File.WriteAllText(filePath, outputText.ToString());

            return filePath;
        }

        /// <summary>
        /// Quotes a name that holds a comma or a quote and doubles its quotes; any other name is
        /// written as it is, as files written before read.
        /// </summary>
        private static string CsvField(string name)
        {
            // For example, a name Say "hi" is written as "Say ""hi"""; a null name gives null,
            // which the interpolation writes as an empty field.
            return name?.IndexOfAny(new[] { ',', '"' }) >= 0 ? $"\"{name.Replace("\"", "\"\"")}\"" : name;
        }

        /// <summary>
        /// Splits a row on commas into at most three fields, the last taking the rest of the row;
        /// a field that starts with a quote runs to its closing quote, a doubled quote inside it
        /// reading as one, as CsvField writes it.
        /// </summary>
        private string[] SplitRow(string line)
        {
            // Trace: "a ""b""",x,True,y gives a "b", then x, then True,y; splitting stops once two
            // fields are taken, and a quote opens a quoted field only at the start of the first
            // two fields.
            var tokens = new System.Collections.Generic.List<string>();
            var field = new StringBuilder();
            var quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    // Inside quotes, a doubled quote appends one quote and skips the second; a
                    // single quote closes the quoting, and any later characters before the comma
                    // are appended as plain text.
                    if (c != '"') field.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"') field.Append(line[++i]);
                    else quoted = false;
                }
                else if (c == '"' && field.Length == 0 && tokens.Count < 2) quoted = true;
                else if (c == _comma[0][0] && tokens.Count < 2)
                {
                    tokens.Add(field.ToString());
                    field.Clear();
                }
                else field.Append(c);
            }
            // The last field is always added, so a line with no comma gives one field.
            tokens.Add(field.ToString());
            return tokens.ToArray();
        }

        private void ExportConfirmOverwrite(string fileName)
        {
            var dmbInstance = new MessageBoxWrapper();
            // The localized LangTagExportOverwrite text is a format string whose {0} receives the
            // chosen file name.
            var msgText = string.Format(LanguageProcessor.GetString(LangTagExportOverwrite), fileName);

            // Only the exact YES result exports; any other answer restores the buttons.
            var result = dmbInstance.Message_Box(msgText, DialogResultCaption, DialogResultType);
            if(result == DialogResultYes)
            {
                DoExport(fileName);
            }
            else
            {
                EnableButtons();
            }
        }

        private void DisableButtons()
        {
            _buttonExport.interactable = false;
            _buttonImport.interactable = false;
        }

        private void EnableButtons()
        {
            _buttonExport.interactable = true;
            _buttonImport.interactable = true;
        }

    }
}
