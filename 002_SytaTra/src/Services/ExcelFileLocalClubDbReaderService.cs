/*
 * Loads a club catalogue from a password-protected Excel workbook on disk and an optimal launch
 * chart embedded in the assembly, all during construction, then serves the parsed lists through
 * read-only getters. Each sheet reader walks the data rows below the header, builds one model per
 * row and appends it to a field list. Clubs are read last because they resolve their clubhead,
 * shaft and grip by Id against lists filled earlier. Cell values pass through small Parse helpers
 * that log failures with the current sheet name and row into an error list instead of throwing.
 */
using OfficeOpenXml;
using ClubRecommendationAlgorithm;
using SytaTra.Extensions;
using SytaTra.Helpers;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SytaTra.Services
{
    internal sealed class ExcelFileLocalClubDbReaderService : ILocalClubDbReaderService
    {
        /// <summary>
        /// Manifest resource name handed to IEmbeddedResourceService.Read; the chart ships with the
        /// assembly, while the club database path comes from the caller.
        /// </summary>
        private static readonly string ExcelOptimalFileLocation = "SytaTra.Embedded.OptimalChart.xlsx";

        private readonly string excelClubDatabaseFileLocation;
        private readonly IEmbeddedResourceService _embeddedResourceService;
        private readonly string _excelClubDatabasePassword;

        /// <summary>
        /// Sheet positions passed to GetWorksheetByIndex; the club database and the optimal chart
        /// are separate workbooks, so OPTIMAL_DATA_WORKSHEET_INDEX sharing 0 with the clubs sheet
        /// does not clash.
        /// </summary>
        private const int CLUBS_WORKSHEET_INDEX = 0;
        private const int CLUBHEADS_WORKSHEET_INDEX = 1;
        private const int SHAFTS_WORKSHEET_INDEX = 2;
        private const int GRIPS_WORKSHEET_INDEX = 3;
        private const int TEST_SHOTS_WORKSHEET_INDEX = 4;
        private const int OPTIMAL_DATA_WORKSHEET_INDEX = 0;

        /// <summary>
        /// Result lists are filled once during construction and returned as they are by the getters
        /// below; clubs hold references to entries in the clubhead, shaft and grip lists.
        /// </summary>
        private readonly List<Clubhead> clubheads = new List<Clubhead>();
        private readonly List<Club> clubs = new List<Club>();
        private readonly List<Grip> grips = new List<Grip>();
        private readonly List<Shaft> shafts = new List<Shaft>();
        private readonly List<TestShot> testShots = new List<TestShot>();
        private readonly List<OptimalData> optimalDataList = new List<OptimalData>();
        /// <summary>
        /// One message per cell value that failed to parse, added by LogError; rows dropped by the
        /// readers' own catch blocks add nothing here.
        /// </summary>
        private readonly List<string> errorLog = new List<string>();

        /// <summary>
        /// Context shared with LogError: each reader sets the sheet name before its loop and the
        /// row index at the start of every row, so messages say where a bad value sat.
        /// </summary>
        private int currentlyProcessedRowIndex = 0;
        private string currentlyProcessedSheetName = string.Empty;

        /// <summary>
        /// All workbook reading happens here, so a missing file or a workbook that cannot be opened
        /// makes construction throw, while bad cells only show up in GetAllErrors. The password is
        /// passed on without checks and may be null.
        /// </summary>
        public ExcelFileLocalClubDbReaderService(IEmbeddedResourceService embeddedResourceService, string excelClubDatabaseFileLocation, string excelClubDatabasePassword)
        {
            if (embeddedResourceService is null)
            {
                throw new ArgumentNullException(nameof(embeddedResourceService));
            }

            if (string.IsNullOrWhiteSpace(excelClubDatabaseFileLocation))
            {
                throw new ArgumentNullException(nameof(excelClubDatabaseFileLocation));
            }

            _embeddedResourceService = embeddedResourceService;
            this.excelClubDatabaseFileLocation = excelClubDatabaseFileLocation;
            _excelClubDatabasePassword = excelClubDatabasePassword;
            ReadAllData();
        }

        /// <summary>
        /// Order matters: clubheads, shafts and grips must be loaded before ReadClubsFromExcelFile,
        /// which looks them up by Id, and reading clubs earlier would leave every reference null.
        /// Test shots and the optimal chart depend on no other list.
        /// </summary>
        private void ReadAllData()
        {
            ReadOptimalDataFromExcelFile();

            var data = ReadClubsDbExcelFile();
            // EPPlus opens the workbook from the in-memory bytes using the supplied password; the
            // stream and package are released once every sheet has been read.
            using (var stream = new MemoryStream(data))
            {
                using (var excelPackage = new ExcelPackage(stream, _excelClubDatabasePassword))
                {
                    ReadClubheadsFromExcelFile(excelPackage);
                    ReadTestShotsFromExcelFile(excelPackage);
                    ReadShaftsFromExcelFile(excelPackage);
                    ReadGripsFromExcelFile(excelPackage);
                    ReadClubsFromExcelFile(excelPackage);
                }
            }
        }

        private byte[] ReadClubsDbExcelFile()
        {
            return File.ReadAllBytes(excelClubDatabaseFileLocation);
        }

        private void ReadClubheadsFromExcelFile(ExcelPackage excelPackage)
        {
            currentlyProcessedSheetName = "Clubheads";
            var worksheet = excelPackage.GetWorksheetByIndex(CLUBHEADS_WORKSHEET_INDEX);
            // Dimension spans the used cells, so starting one row below its first row skips the
            // header; the loop includes the last used row.
            var rowIndex = worksheet.Dimension.Start.Row + 1;
            while (rowIndex <= worksheet.Dimension.End.Row)
            {
                try
                {
                    // Set before any parsing so that LogError calls from this row report it.
                    currentlyProcessedRowIndex = rowIndex;
                    var clubhead = new Clubhead();
                    // A blank Id cell gives null from ParseToString, so Trim throws and the catch
                    // below drops the row.
                    clubhead.Id = ParseToString(worksheet.Cells[rowIndex, 1].Value).Trim();
                    clubhead.SKU = ParseToString(worksheet.Cells[rowIndex, 2].Value);
                    clubhead.YearManufactured = ParseToInt(worksheet.Cells[rowIndex, 3].Value);
                    clubhead.Brand = ParseToString(worksheet.Cells[rowIndex, 4].Value);
                    clubhead.Model = ParseToString(worksheet.Cells[rowIndex, 5].Value);
                    clubhead.ClubFamily = ParseToString(worksheet.Cells[rowIndex, 6].Value);
                    clubhead.ClubType = ParseToString(worksheet.Cells[rowIndex, 7].Value);

                    // Only a case-insensitive "yes" gives true; "no", "y" or any other text gives
                    // false, and an empty cell leaves the property at its default.
                    var isAvailableLeftHanded = ParseToString(worksheet.Cells[rowIndex, 8].Value);
                    if (!string.IsNullOrEmpty(isAvailableLeftHanded))
                    {
                        clubhead.IsAvailableLeftHanded = isAvailableLeftHanded.ToLower() == "yes";
                    }

                    var isAvailableRightHanded = ParseToString(worksheet.Cells[rowIndex, 9].Value);
                    if (!string.IsNullOrEmpty(isAvailableRightHanded))
                    {
                        clubhead.IsAvailableRightHanded = isAvailableRightHanded.ToLower() == "yes";
                    }

                    clubhead.StatedLoft = ParseToDouble(worksheet.Cells[rowIndex, 10].Value);
                    clubhead.TargetHandicapRangeList.AddRange(ParseHandicapRange(worksheet.Cells[rowIndex, 11].Value));

                    // Column 12 holds comma-separated direction codes; an empty cell leaves the
                    // list untouched.
                    var directionTendencys = worksheet.Cells[rowIndex, 12].Value;
                    if (directionTendencys != null)
                    {
                        // Spaces are stripped, so the codes reach ParseToList as one joined
                        // string and are split there only on commas.
                        var directionTendencysJoinedString = directionTendencys.ToString().Replace(" ", "").Trim();
                        clubhead.DirectionTendencyList.AddRange(ParseToList<DirectionTendency>(directionTendencysJoinedString));
                    }

                    clubheads.Add(clubhead);
                }
                catch (Exception) { }

                // Reached whether or not the row threw. A row-level exception is swallowed without
                // logging, so a row is either added whole or skipped, while a value that fails
                // inside a Parse helper is logged and kept as null.
                rowIndex++;
            }
        }

        /// <summary>
        /// Maps comma-separated range labels to HandicapRange values, e.g. "0-10, 20+" gives
        /// _0to10 and _20plus. Unknown labels are ignored; a null cell yields null, not an
        /// empty list.
        /// </summary>
        private List<HandicapRange> ParseHandicapRange(object value)
        {
            if (value is null)
            {
                return null;
            }

            var resultList = new List<HandicapRange>();
            var splitArr = value.ToString().Split(',');
            foreach (var range in splitArr)
            {
                // Labels must match exactly after trimming, so "0 - 10" or "20 +" is skipped; a
                // repeated label is added again.
                switch (range.Trim())
                {
                    case "0-10":
                        resultList.Add(HandicapRange._0to10);
                        break;
                    case "11-15":
                        resultList.Add(HandicapRange._11to15);
                        break;
                    case "16-20":
                        resultList.Add(HandicapRange._16to20);
                        break;
                    case "20+":
                        resultList.Add(HandicapRange._20plus);
                        break;
                }
            }

            return resultList;
        }

        private void ReadClubsFromExcelFile(ExcelPackage excelPackage)
        {
            currentlyProcessedSheetName = "Clubs";
            var worksheet = excelPackage.GetWorksheetByIndex(CLUBS_WORKSHEET_INDEX);
            var rowIndex = worksheet.Dimension.Start.Row + 1;
            while (rowIndex <= worksheet.Dimension.End.Row)
            {
                try
                {
                    currentlyProcessedRowIndex = rowIndex;
                    var club = new Club();
                    // Same blank-Id rule as the clubheads sheet: a null Id throws on Trim and the
                    // row is skipped.
                    club.Id = ParseToString(worksheet.Cells[rowIndex, 1].Value).Trim();
                    club.SKU = ParseToString(worksheet.Cells[rowIndex, 2].Value);
                    club.YearManufactured = ParseToInt(worksheet.Cells[rowIndex, 3].Value);
                    club.Brand = ParseToString(worksheet.Cells[rowIndex, 4].Value);
                    // EnumHelper converts the raw cell value; if it throws, the whole row is
                    // dropped by the catch.
                    club.ClubClass = EnumHelper.ParseValueToEnum<ClubClass>(worksheet.Cells[rowIndex, 5].Value);

                    var clubheadId = ParseToString(worksheet.Cells[rowIndex, 6].Value);
                    // The lookup compares the trimmed cell text with stored Ids, so cell "H1 "
                    // matches a clubhead stored as "H1". An Id with no match leaves the reference
                    // null, and when Ids repeat the earliest row read wins.
                    club.Clubhead = clubheads.Where(x => x.Id == clubheadId).FirstOrDefault();

                    var shaftId = ParseToString(worksheet.Cells[rowIndex, 7].Value);
                    club.Shaft = shafts.Where(x => x.Id == shaftId).FirstOrDefault();

                    var gripId = ParseToString(worksheet.Cells[rowIndex, 8].Value);
                    club.Grip = grips.Where(x => x.Id == gripId).FirstOrDefault();

                    clubs.Add(club);
                }
                catch (Exception) { }

                rowIndex++;
            }
        }

        private void ReadGripsFromExcelFile(ExcelPackage excelPackage)
        {
            currentlyProcessedSheetName = "Grips";
            var worksheet = excelPackage.GetWorksheetByIndex(GRIPS_WORKSHEET_INDEX);
            var rowIndex = worksheet.Dimension.Start.Row + 1;
            while (rowIndex <= worksheet.Dimension.End.Row)
            {
                try
                {
                    currentlyProcessedRowIndex = rowIndex;
                    var grip = new Grip();
                    // Unlike clubheads and clubs, a blank Id is stored here as null instead of
                    // dropping the row. A club whose grip cell is also blank then matches it,
                    // because null equals null in the lookup.
                    grip.Id = ParseToString(worksheet.Cells[rowIndex, 1].Value);
                    grip.SKU = ParseToString(worksheet.Cells[rowIndex, 2].Value);
                    grip.ClubBrand = ParseToString(worksheet.Cells[rowIndex, 3].Value);
                    grip.Brand = ParseToString(worksheet.Cells[rowIndex, 4].Value);
                    grip.GripModel = ParseToString(worksheet.Cells[rowIndex, 5].Value);
                    grip.Weight = ParseToDouble(worksheet.Cells[rowIndex, 6].Value);

                    grips.Add(grip);
                }
                catch (Exception) { }

                rowIndex++;
            }
        }

        private void ReadShaftsFromExcelFile(ExcelPackage excelPackage)
        {
            currentlyProcessedSheetName = "Shafts";
            var worksheet = excelPackage.GetWorksheetByIndex(SHAFTS_WORKSHEET_INDEX);
            var rowIndex = worksheet.Dimension.Start.Row + 1;
            while (rowIndex <= worksheet.Dimension.End.Row)
            {
                try
                {
                    currentlyProcessedRowIndex = rowIndex;
                    var shaft = new Shaft();
                    // Blank Ids are kept as null here too, so they match clubs whose shaft cell is
                    // blank.
                    shaft.Id = ParseToString(worksheet.Cells[rowIndex, 1].Value);
                    shaft.SKU = ParseToString(worksheet.Cells[rowIndex, 2].Value);
                    shaft.ClubBrand = ParseToString(worksheet.Cells[rowIndex, 3].Value);
                    shaft.Brand = ParseToString(worksheet.Cells[rowIndex, 4].Value);
                    shaft.Model = ParseToString(worksheet.Cells[rowIndex, 5].Value);
                    shaft.StatedWeight_g = ParseToDouble(worksheet.Cells[rowIndex, 6].Value);
                    shaft.Material = ParseToString(worksheet.Cells[rowIndex, 7].Value);
                    shaft.Flex = EnumHelper.ParseValueToEnum<ShaftFlex>(worksheet.Cells[rowIndex, 8].Value);
                    // Each of these cells may list several comma-separated values, which
                    // ParseToList splits.
                    shaft.Kickpoint.AddRange(ParseToList<Kickpoint>(worksheet.Cells[rowIndex, 9].Value));
                    shaft.Torque.AddRange(ParseToList<Torque>(worksheet.Cells[rowIndex, 10].Value));

                    shafts.Add(shaft);
                }
                catch (Exception) { }
                rowIndex++;
            }
        }

        private void ReadTestShotsFromExcelFile(ExcelPackage excelPackage)
        {
            // Used only in error messages; the sheet itself is found by index.
            currentlyProcessedSheetName = "Test shots";
            var worksheet = excelPackage.GetWorksheetByIndex(TEST_SHOTS_WORKSHEET_INDEX);
            var rowIndex = worksheet.Dimension.Start.Row + 1;
            while (rowIndex <= worksheet.Dimension.End.Row)
            {
                try
                {
                    currentlyProcessedRowIndex = rowIndex;
                    var testShot = new TestShot();
                    // Only columns 1 to 3, 6, 7 and 16 are read; the other columns of this sheet
                    // are ignored.
                    testShot.ClubHeadId = ParseToString(worksheet.Cells[rowIndex, 1].Value);
                    testShot.StrikePosition = EnumHelper.ParseValueToEnum<StrikePositionType>(worksheet.Cells[rowIndex, 2].Value);
                    testShot.BallMeasurementSource = ParseToString(worksheet.Cells[rowIndex, 3].Value);
                    testShot.LaunchAngle_deg = ParseToDouble(worksheet.Cells[rowIndex, 6].Value);
                    testShot.TotalSpin_rpm = ParseToDouble(worksheet.Cells[rowIndex, 7].Value);
                    testShot.Loft_deg = ParseToDouble(worksheet.Cells[rowIndex, 16].Value);

                    testShots.Add(testShot);
                }
                catch (Exception) { }

                rowIndex++;
            }
        }

        /// <summary>
        /// Reads a fixed grid. Row pairs starting at rows 7 to 143 give head speeds 61 to 129 (69
        /// pairs), and columns 2 to 22 give angles of attack -10 to +10 (21 columns), so a complete
        /// chart yields 1449 entries. In each pair the first row holds launch angle and the second
        /// holds spin for the same column.
        /// </summary>
        private void ReadOptimalDataFromExcelFile()
        {
            // Only the sheet name is set; the row index stays at its initial 0 because this runs
            // first, so errors logged from this sheet report row 0.
            currentlyProcessedSheetName = "Optimals";
            var data = _embeddedResourceService.Read(ExcelOptimalFileLocation);
            using (var stream = new MemoryStream(data))
            {
                // Opened without a password, unlike the club database.
                using (var excelPackage = new ExcelPackage(stream))
                {
                    var worksheet = excelPackage.GetWorksheetByIndex(OPTIMAL_DATA_WORKSHEET_INDEX);

                    var headSpeed = 61;
                    var rowIndex = 7;
                    while (rowIndex <= 144)
                    {
                        // If a row pair throws partway, the entries already added for it stay, the
                        // rest of that pair is skipped, and headSpeed still advances below so
                        // later pairs keep their speeds.
                        try
                        {
                            var angleOfAttack = -10;
                            var cellIndex = 2;
                            while (cellIndex <= 22)
                            {
                                var optimalData = new OptimalData();
                                optimalData.AngleOfAttack = angleOfAttack;
                                optimalData.HeadSpeed = headSpeed;
                                // Example: column 2 of rows 7 and 8 gives launch angle and spin
                                // for head speed 61 at angle of attack -10.
                                optimalData.LaunchAngle = ParseToDouble(worksheet.Cells[rowIndex, cellIndex].Value);
                                optimalData.Spin = ParseToDouble(worksheet.Cells[rowIndex + 1, cellIndex].Value);

                                optimalDataList.Add(optimalData);
                                angleOfAttack += 1;
                                cellIndex += 1;
                            }
                        }
                        catch (Exception) { }

                        headSpeed += 1;
                        rowIndex += 2;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every "Null" substring, splits on commas without trimming, and converts each
        /// piece: enum types go through EnumHelper, other pieces stay strings. For example,
        /// "Low,Null" becomes "Low," and splits into "Low" and an empty piece. A null input or any
        /// conversion failure is logged and returns null instead of a list.
        /// </summary>
        private List<T> ParseToList<T>(object joinedString)
        {
            if (joinedString != null)
            {
                joinedString = joinedString.ToString().Replace("Null", "");
            }

            try
            {
                var splitArr = joinedString.ToString().Split(',');
                if (typeof(T).IsEnum)
                {
                    var enumValuesList = new List<T>();
                    foreach (var enumValue in splitArr)
                    {
                        enumValuesList.Add(EnumHelper.ParseValueToEnum<T>(enumValue));
                    }
                    return enumValuesList.Select(v => v == null ? default(T) : (T)Convert.ChangeType(v, typeof(T))).ToList();
                }

                return splitArr.Select(v => v == null ? default(T) : (T)Convert.ChangeType(v, typeof(string))).ToList();
            }
            catch (Exception)
            {
                LogError(joinedString, typeof(T));
                return null;
            }

        }
        /// <summary>
        /// Null stays null; other values are trimmed, and numbers come back in their ToString form
        /// for the current culture.
        /// </summary>
        private string ParseToString(object value)
        {
            if (value == null) return null;
            try
            {
                return value.ToString().Trim();
            }
            catch (Exception)
            {
                LogError(value, typeof(string));
                return null;
            }
        }

        /// <summary>
        /// Parses with NumberStyles.Float and the current culture, the same culture ToString used
        /// on numeric cells, so numbers round-trip. Text with thousands separators fails, is logged
        /// and gives null.
        /// </summary>
        private double? ParseToDouble(object value)
        {
            if (value == null) return null;
            try
            {
                return double.Parse(value.ToString().Trim(), NumberStyles.Float);
            }
            catch (Exception)
            {
                LogError(value, typeof(double));
                return null;
            }
        }

        /// <summary>
        /// int.Parse uses the default integer style, so "2019.5" fails, is logged and gives null,
        /// while a whole-number double such as 2019 prints as "2019" and parses.
        /// </summary>
        private int? ParseToInt(object value)
        {
            if (value == null) return null;
            try
            {
                return int.Parse(value.ToString().Trim());
            }
            catch (Exception)
            {
                LogError(value, typeof(int));
                return null;
            }
        }

        /// <summary>
        /// A null value is written as "NULL", and the type prints by its full name, such as
        /// System.Double.
        /// </summary>
        private void LogError(object value, Type valueType)
        {
            value = value == null ? "NULL" : value.ToString();
            errorLog.Add($"Error in sheet: {currentlyProcessedSheetName}, row # {currentlyProcessedRowIndex}. Trying to process value: {value} as {valueType}");
        }

        /// <summary>
        /// Each getter returns the service's own list rather than a copy, typed as a read-only
        /// collection.
        /// </summary>
        public IReadOnlyCollection<string> GetAllErrors()
        {
            return errorLog;
        }

        public IReadOnlyCollection<OptimalData> GetOptimalData()
        {
            return optimalDataList;
        }

        public IReadOnlyCollection<TestShot> GetTestShots()
        {
            return testShots;
        }

        public IReadOnlyCollection<Club> GetClubs()
        {
            return clubs;
        }

        public IReadOnlyCollection<Shaft> GetShafts()
        {
            return shafts;
        }

        public IReadOnlyCollection<Clubhead> GetClubheads() => clubheads;
    }
}
