/*
 * Keeps an encrypted local copy of a performance-fitting database in the app's persistent data
 * folder, matched to a published version. The constructor compares the publication date with the
 * one stored in version.txt and checks that the heads and clubs CSV files exist. If the copy is
 * stale or incomplete, it downloads a workbook and converts its Clubs, Heads and Shafts sheets
 * into encrypted semicolon-separated files. It then records the new date. The constructor's
 * callback marks the end of this check, whether or not anything was downloaded. GetAllClubUrls
 * separately reads the Images sheet of PerformanceFittingDB.xlsx from that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SytaTra.Models.ClubRecommendation;
using Zenlanix.Data.Encryption;
using Zenlanix.Tools;
using UnityEngine;

namespace ExcelConverter
{
    public class PerformanceFittingDatabaseController
    {
        private const string HeadsTable = "Heads";
        private const string ClubsTable = "Clubs";
        private const string ShaftTable = "Shafts";
        private const string ImagesTable = "Images";
        
        
        private const string ConfigLabel = "PerformanceFitting";
        private const string Extension = ".csv";
        private const string Separator = ";";

        private const string VersionFileName = @"/version.txt";
        private const string DirectoryPath = @"/PerformanceFitting/";

        private const string HeadsPath = "PerformanceFittingHeads.csv";
        private const string ClubsPath = "PerformanceFittingClubs.csv";
        
        private const string ImagesPath = "PerformanceFittingDB.xlsx";

        private const int ExcelColumnId = 0;
        private const int ExcelColumnUrl = 1;

        /// <summary>
        /// Kept so that the download callback can store this response's Published date as the local
        /// version.
        /// </summary>
        private PublicationResponse _publicationResponse;

        /// <summary>
        /// Runs immediately when there is no response or the local copy is current; otherwise it
        /// runs when the download request reports back.
        /// </summary>
        private Action _callback;

        /// <summary>
        /// The callback can run inside this constructor, before the caller holds the new instance.
        /// </summary>
        public PerformanceFittingDatabaseController(PublicationResponse publicationResponse, Action callback)
        {
            _callback = callback;
            
            if (publicationResponse != null) 
            {
                var path = Application.persistentDataPath + @"/PerformanceFitting";
                if (!Directory.Exists(path)) 
                {
                    Directory.CreateDirectory(path);
                }

                _publicationResponse = publicationResponse;
                
                CheckVersion(_publicationResponse.Published, _publicationResponse.Url);
            }
            else
            {
                _callback?.Invoke();
            }
        }

        public Dictionary<string, string> GetAllClubUrls()
        {
            var xlsxPath = Application.persistentDataPath + @"/PerformanceFitting/PerformanceFittingDB.xlsx";
            
            var excelHelper = new ExcelHelper();
            var xls = excelHelper.LoadExcel(xlsxPath);

            var imageDictionary = new Dictionary<string, string>();
            
            var images = xls.tables.FirstOrDefault(x => x.tableName == ImagesTable);

            // Row 1 is skipped: i runs from 1 to numberOfRows - 1 and GetRow(i + 1) reads rows 2
            // through numberOfRows, so 5 rows give rows 2, 3, 4 and 5.
            for (int i = 1; i < images.numberOfRows; i++)
            {
                var row = images.GetRow(i + 1);
                // Row entries are zero-based: the first column is the key and the second the URL.
                // Dictionary.Add throws on a repeated id.
                imageDictionary.Add(row[ExcelColumnId].value, row[ExcelColumnUrl].value);
            }

            return imageDictionary;
        }
        
        private void UpdateClubsDB(string path)
        {
            var excelHelper = new ExcelHelper();
            var xls = excelHelper.LoadExcel(path);

            // Sheets are found by exact name, and each converter writes its own CSV file.
            var clubs = xls.tables.FirstOrDefault(x => x.tableName == ClubsTable);
            SetClubsData(clubs);
            
            var heads = xls.tables.FirstOrDefault(x => x.tableName == HeadsTable);
            SetHeadData(heads);
            
            var shafts = xls.tables.FirstOrDefault(x => x.tableName == ShaftTable);
            SetShaftsData(shafts);
        }

        private void SetClubsData(ExcelTable table)
        {
            string text = "";
            
            // These loops run from row 1 through numberOfRows inclusive, so unlike GetAllClubUrls
            // the sheet's first row is written too.
            for (int i = 1; i <= table.numberOfRows; i++)
            {
                var row = table.GetRow(i);
                
                text += row[0].value + Separator; //id*
                text += row[1].value + Separator; //brand*
                text += row[2].value + Separator; //make*
                text += row[3].value + Separator; //model*
                text += row[4].value + Separator; //shaft*
                text += row[5].value + Separator; //club*
                // Every field, the last included, is followed by the separator, so each line ends
                // in ';' before the newline.
                text += row[6].value + Separator + "\n"; //active*
            }

            WriteDataToCSV(text, ClubsTable);
        }
        
        private void SetHeadData(ExcelTable table)
        {
            string text = "";
            
            for (int i = 1; i <= table.numberOfRows; i++)
            {
                var row = table.GetRow(i);
                
                text += row[0].value + Separator; //id*
                text += row[2].value + Separator; //brand*
                text += row[3].value + Separator; //make*
                text += row[4].value + Separator; //model*
                // The output order differs from the sheet: style from column 9 follows model, and
                // active from column 6 goes last, after the handedness columns 7 and 8; column 1
                // is not written.
                text += row[9].value + Separator; //style
                text += row[5].value + Separator; //shaft*
                text += row[7].value + Separator; //manufacturedRightHanded*
                text += row[8].value + Separator; //manufacturedLeftHanded*
                text += row[6].value + Separator + "\n"; //active*
            }

            WriteDataToCSV(text, HeadsTable);
        }

        private void SetShaftsData(ExcelTable table)
        {
            string text = "";

            for (int i = 1; i <= table.numberOfRows; i++)
            {
                var row = table.GetRow(i);
                
                // Columns 1, 5 and 6 are not written, and active is read from column 7.
                text += row[0].value + Separator; //ID*
                text += row[2].value + Separator; //make*
                text += row[3].value + Separator; //model*
                text += row[4].value + Separator; //stiffness*
                text += row[7].value + Separator + "\n"; //active*
            }
            
            WriteDataToCSV(text, ShaftTable);
        }

        private void WriteDataToCSV(string data, string fileName)
        {
            var path = Application.persistentDataPath + @"/PerformanceFitting";
            // The name comes from the sheet name: "Heads" gives PerformanceFittingHeads.csv and
            // "Clubs" gives PerformanceFittingClubs.csv, the paths CheckFiles looks for. Shafts
            // goes to PerformanceFittingShafts.csv.
            var filePath = path + @"/PerformanceFitting" + fileName + Extension;
            var encryption = new EncryptionController();
            // The whole CSV text is encrypted as one blob, so the file holds no readable lines
            // until it is decrypted as a whole.
            var cypherText = encryption.EncryptBlob(data);
            
            if (!Directory.Exists(path)) 
            {
                Directory.CreateDirectory(path);
            }
            
            // Either branch leaves the file holding only the new ciphertext, replacing any earlier
            // content.
            if (!File.Exists(filePath)) 
            {
                using (StreamWriter sw = File.CreateText(filePath)) 
                {
                    sw.Write(cypherText);
                }
            } 
            else
            {
                File.WriteAllText(filePath, cypherText);
            }
        }
        
        private void CheckVersion(DateTime date, string url)
        {
            var versionPath = Application.persistentDataPath + @"/PerformanceFitting" + VersionFileName;
            
            if (File.Exists(versionPath))
            {
                // If the text does not parse, lastPublished stays DateTime.MinValue, so any real
                // publication date counts as newer and forces a download. The text is parsed with
                // the current culture, which is the one UpdateVersion writes with.
                DateTime.TryParse(File.ReadAllText(versionPath), out DateTime lastPublished);
                // Only calendar days are compared, so a publication later on the same day as the
                // stored one is not newer. A missing heads or clubs file also forces a download.
                if (date.Date > lastPublished.Date || !CheckFiles())
                {
                    // The version is written after the downloaded database has been stored.
                    GetDatabase(url);
                }
                else
                {
                    _callback?.Invoke();
                }
            }
            else
            {
                // With no version file, the local copy is always downloaded again.
                GetDatabase(url);
            }
        }

        /// <summary>
        /// Only the heads and clubs files are checked; the shafts file and the workbook are not.
        /// </summary>
        private bool CheckFiles()
        {
            var headPath = Application.persistentDataPath + @"/PerformanceFitting/PerformanceFittingHeads.csv";
            if (!File.Exists(headPath)) return false;
            var clubPath = Application.persistentDataPath + @"/PerformanceFitting/PerformanceFittingClubs.csv";
            if (!File.Exists(clubPath)) return false;
            
            return true;
        }

        /// <summary>
        /// The StreamWriter overwrites any earlier version file, and DateTime.ToString uses the
        /// current culture.
        /// </summary>
        private void UpdateVersion(DateTime date)
        {
            using (StreamWriter sw = new StreamWriter(Application.persistentDataPath + @"/PerformanceFitting" + VersionFileName))
            {
                sw.Write(date.ToString());
            }
        }

        private void GetDatabase(string uri)
        {
            // The request runs as a coroutine started on the main-thread dispatcher, so
            // GetDatabase returns at once and the lambda runs when the request reports back.
            UnityMainThreadDispatcher.Instance()
                .StartCoroutine(ServiceLocator.Instance.NetworkManager.GetPerformanceFittingDatabaseRequest(uri, (string path) =>
                {
                    // A failed download gives no path: the stored database stays, as when offline.
                    if (path != null)
                    {
                        UpdateClubsDB(path);
                        UpdateVersion(_publicationResponse.Published);
                    }
                    // The callback runs whether or not a path came back.
                    _callback?.Invoke();
                }));
        }
    }
}
