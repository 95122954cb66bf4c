/*
 * Keeps one set of fitting-questionnaire answers and answers catalog lookups over club suggestion,
 * club item and shaft records that are loaded once when the object is built. The constructor
 * blocks on three async CSV conversions, so all three arrays are filled before any lookup can run.
 * The getters and setters pass straight through to a single QuestionnaireData instance. The lookup
 * methods filter suggestion rows by type, brand, model and loft, and link club items to shaft rows
 * through ShaftId. Dispose clears the answers and the suggestion rows, so later calls that read
 * them throw.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting.Data;
using SelmeDex;
using Scripts.Data.PerformanceFittingData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public class QuestionnaireDataFacade : IDisposable, IStateData
    {
        /// <summary>
        /// The one answers object that every Get and Set method here reads or writes.
        /// </summary>
        private QuestionnaireData _questionnaireData;
        /// <summary>
        /// Suggestion catalog rows carrying ClubType, Brand, Model, Loft and ClubHeadId, which the
        /// selection lookups filter on.
        /// </summary>
        private ClubsSuggestionData[] _clubsData;
        /// <summary>
        /// Shaft rows keyed by ShaftId, supplying the Model and Flex values that the shaft lookups
        /// collect.
        /// </summary>
        private PerformanceFittingShaftData[] _performanceFittingShaftData;
        /// <summary>
        /// Club item rows that pair a ClubHeadId with a ShaftId; the shaft lookups use them to get
        /// from a head to its shafts.
        /// </summary>
        private PerformanceFittingClubsData[] _performanceFittingClubsData;

        /// <summary>
        /// Returned by GetClubHeadId when no suggestion row matches the brand, model and loft it is
        /// given.
        /// </summary>
        const string DefaultClubId = "H2022001";

        public QuestionnaireDataFacade()
        {
            _questionnaireData = new QuestionnaireData();
            var signatureFitCSVConverter = new SignatureFitCSVConverter();
            // Task.Result blocks the calling thread until each conversion finishes, and the three
            // run one after another; a failed conversion escapes the constructor as an
            // AggregateException.
            _clubsData = signatureFitCSVConverter.ConvertSuggestionDataAsync().Result;
            _performanceFittingClubsData = signatureFitCSVConverter.ConvertClubsDataAsync().Result;
            _performanceFittingShaftData = signatureFitCSVConverter.ConvertShaftDataAsync().Result;
        }

        public QuestionnaireData GetQuestionnaireData() { return _questionnaireData; }

        /// <summary>
        /// Copies the handicap from player info and overwrites any earlier SetHandicap value; when
        /// Info is null, the stored handicap is left as it was.
        /// </summary>
        public void SetPlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            _questionnaireData.Player = player;
            if (player.Info != null)
            {
                _questionnaireData.Handicap = player.Info.Handicap;
                _questionnaireData.Player.Info.Gender = player.Info.Gender;
            }
        }

        public FsxLivePlayer<PerformanceSession, PerformanceShot> GetPlayer() { return _questionnaireData.Player; }

        public string GetHandicap() { return _questionnaireData.Handicap; }

        public ClubType GetClubType() { return _questionnaireData.ClubType; }

        public string GetClubBrand() { return _questionnaireData.ClubBrand; }

        public string GetClubModel() { return _questionnaireData.ClubModel; }

        public float GetClubLoft() { return _questionnaireData.ClubLoft; }

        public ShaftFlex GetShaftFlex() { return _questionnaireData.ShaftFlex; }

        public ShotHeight GetCurrentShotHeight() { return _questionnaireData.CurrentShotHeight; }

        public ShotHeight GetDesiredShotHeight() { return _questionnaireData.DesiredShotHeight; }

        public DirectionalTendency GetCurrentDirectionalTendency() { return _questionnaireData.CurrentDirectionalTendency; }

        public DirectionalTendency GetDesiredDirectionalTendency() { return _questionnaireData.DesiredDirectionalTendency; }

        public ShotShape GetCurrentShotShape() { return _questionnaireData.CurrentShotShape; }

        public ShotShape GetDesiredShotShape() { return _questionnaireData.DesiredShotShape; }

        public PerformanceFittingObjective GetPrimaryObjective() { return _questionnaireData.PrimaryObjective; }

        public bool GetIsAestheticsImportant() { return _questionnaireData.IsAestheticsImportant; }

        public List<string> GetExcludedBrands() => _questionnaireData.ExcludedBrands;

        public void SetHandicap(string handicap) { _questionnaireData.Handicap = handicap; }

        public void SetClubType(ClubType clubType) { _questionnaireData.ClubType = clubType; }

        public void SetClubBrand(string clubBrand) { _questionnaireData.ClubBrand = clubBrand; }

        public void SetClubModel(string clubModel) { _questionnaireData.ClubModel = clubModel; }

        public void SetClubImageId(string clubImageId) { _questionnaireData.ClubImageId = clubImageId; }

        public void SetClubLoft(float clubLoft) { _questionnaireData.ClubLoft = clubLoft; }

        public void SetShaftFlex(ShaftFlex shaftFlex) { _questionnaireData.ShaftFlex = shaftFlex; }

        public void SetCurrentShotHeight(ShotHeight currentShotHeight) { _questionnaireData.CurrentShotHeight = currentShotHeight; }

        public void SetDesiredShotHeight(ShotHeight desiredShotHeight) { _questionnaireData.DesiredShotHeight = desiredShotHeight; }

        public void SetCurrentDirectionalTendency(DirectionalTendency currentDirectionalTendency) { _questionnaireData.CurrentDirectionalTendency = currentDirectionalTendency; }

        public void SetDesiredDirectionalTendency(DirectionalTendency desiredDirectionalTendency) { _questionnaireData.DesiredDirectionalTendency = desiredDirectionalTendency; }

        public void SetCurrentShotShape(ShotShape currentShotShape) { _questionnaireData.CurrentShotShape = currentShotShape; }

        public void SetDesiredShotShape(ShotShape desiredShotShape) { _questionnaireData.DesiredShotShape = desiredShotShape; }

        public void SetPrimaryObjective(PerformanceFittingObjective primaryObjective) { _questionnaireData.PrimaryObjective = primaryObjective; }

        public void SetIsAestheticsImportant(bool isAestheticsImportant) { _questionnaireData.IsAestheticsImportant = isAestheticsImportant; }

        /// <summary>
        /// A null argument empties the existing list in place. Any other list is replaced by a new
        /// deduplicated copy, so later edits to the caller's list do not reach the stored one; for
        /// example, ["A","A","B"] is stored as ["A","B"].
        /// </summary>
        public void SetExcludedBrands(List<string> excludedBrands)
        {
            if (excludedBrands == null)
                _questionnaireData.ExcludedBrands.Clear();
            else
                _questionnaireData.ExcludedBrands = excludedBrands.Distinct().ToList();
        }

        public void SetKeyImprovement(bool isLaunchAngle) { _questionnaireData.IsLaunchAngleKeyImprovementOpportunity = isLaunchAngle; }

        /// <summary>
        /// Adds a brand only when it is not already present, which keeps the list free of
        /// duplicates; a null list stays null and nothing is added.
        /// </summary>
        public void AddExcludedBrand(string brand)
        {
            if (_questionnaireData.ExcludedBrands != null && !_questionnaireData.ExcludedBrands.Contains(brand))
            {
                _questionnaireData.ExcludedBrands.Add(brand);
            }
        }

        /// <summary>
        /// List.Remove drops only the first match, which is enough because AddExcludedBrand and
        /// SetExcludedBrands keep the entries unique.
        /// </summary>
        public void RemoveExcludedBrand(string brand)
        {
            if (_questionnaireData.ExcludedBrands != null && _questionnaireData.ExcludedBrands.Contains(brand))
            {
                _questionnaireData.ExcludedBrands.Remove(brand);
            }
        }

        /// <summary>
        /// Uses null-conditional access, so it does nothing instead of throwing after Dispose has
        /// cleared the answers.
        /// </summary>
        public void ClearExcludedBrand() { _questionnaireData?.ExcludedBrands?.Clear(); }

        /// <summary>
        /// Grouping on the value yields one group per distinct type, in order of first appearance,
        /// and each group has at least one row, so FirstOrDefault is never null; rows typed Driver,
        /// Iron, Driver give [Driver, Iron]. The comparison is case-sensitive.
        /// </summary>
        public List<string> GetUniqueType()
        {
            return _clubsData.GroupBy(p => new { p.ClubType }).Select(mygroup => mygroup.FirstOrDefault().ClubType).ToList();
        }

        public List<ClubsSuggestionData> GetAllClubsByType(string clubType)
        {
            // Matches the type exactly and case-sensitively, unlike GetUniqueBrands(string), which
            // lowercases both sides.
            return _clubsData.Where(x => x.ClubType == clubType).ToList();
        }

        public string GetClubImageId() { return _questionnaireData.ClubImageId; }

        public List<string> GetUniqueBrands()
        {
            return _clubsData.GroupBy(p => new { p.Brand }).Select(mygroup => mygroup.FirstOrDefault().Brand).ToList();
        }

        public List<string> GetUniqueBrands(string clubType)
        {
            // Both sides are lowercased, so "driver" matches rows typed "Driver", but the brand
            // grouping after that is still case-sensitive; a null clubType throws.
            return _clubsData.Where(x => x.ClubType.ToLower() == clubType.ToLower()).ToList().GroupBy(p => new { p.Brand }).Select(mygroup => mygroup.FirstOrDefault().Brand).ToList();
        }

        public List<ClubsSuggestionData> GetAllClubsByBrand(string brand)
        {
            return _clubsData.Where(x => x.Brand == brand).ToList();
        }

        public List<string> GetUniqueModels()
        {
            return _clubsData.GroupBy(p => new { p.Model }).Select(mygroup => mygroup.FirstOrDefault().Model).ToList();
        }

        public List<string> GetUniqueModels(string brand)
        {
            // The brand must match exactly; models come back distinct in the order they first
            // appear.
            return _clubsData.Where(x => x.Brand == brand).ToList().GroupBy(p => new { p.Model }).Select(mygroup => mygroup.FirstOrDefault().Model).ToList();
        }

        public List<string> GetUniqueModels(string brand, string type)
        {
            // The brand is compared exactly, but the type is compared case-insensitively, the same
            // way GetUniqueBrands(string) compares it.
            return _clubsData.Where(x => x.Brand == brand && x.ClubType.ToLower() == type.ToLower()).ToList().GroupBy(p => new { p.Model }).Select(mygroup => mygroup.FirstOrDefault().Model).ToList();
        }

        public List<ClubsSuggestionData> GetAllClubsByBrandAndModel(string brand, string model)
        {
            return _clubsData.Where(x => x.Brand == brand && x.Model == model).ToList();
        }

        public List<float> GetUniqueLofts()
        {
            // Lofts are grouped by exact float equality, so 10.5 and 10.50001 would count as two
            // separate entries.
            return _clubsData.GroupBy(p => new { p.Loft }).Select(mygroup => mygroup.FirstOrDefault().Loft).ToList();
        }

        public List<float> GetUniqueLofts(string model)
        {
            return _clubsData.Where(x => x.Model == model).ToList().GroupBy(p => new { p.Loft }).Select(mygroup => mygroup.FirstOrDefault().Loft).ToList();
        }

        public List<float> GetUniqueLofts(string model, string brand)
        {
            return _clubsData.Where(x => x.Model == model && x.Brand == brand).ToList().GroupBy(p => new { p.Loft }).Select(mygroup => mygroup.FirstOrDefault().Loft).ToList();
        }

        public List<ClubsSuggestionData> GetAllClubsByLoft(float loft)
        {
            // Uses exact float equality, so the loft passed in should be a value taken from the
            // catalog, for example one returned by GetUniqueLofts.
            return _clubsData.Where(x => x.Loft == loft).ToList();
        }

        public List<ClubsSuggestionData> GetAllClubsByLoft(float loft, string brand)
        {
            return _clubsData.Where(x => x.Brand == brand && x.Loft == loft).ToList();
        }

        public List<ClubsSuggestionData> GetAllClubsByLoft(float loft, string brand, string model)
        {
            return _clubsData.Where(x => x.Brand == brand && x.Model == model && x.Loft == loft).ToList();
        }

        /// <summary>
        /// Takes the first row that matches all three keys. When the brand, model and loft triple
        /// is not in the catalog, it falls back to DefaultClubId rather than returning null.
        /// </summary>
        public string GetClubHeadId(string brand, string model, float loft)
        {
            ClubsSuggestionData clubData = _clubsData.FirstOrDefault(x => x.Brand == brand && x.Model == model && x.Loft == loft);
            if (clubData == null)
                return DefaultClubId;
            return clubData.ClubHeadId;
        }
        /// <summary>
        /// Returns null when nothing matches, unlike GetClubHeadId, which substitutes a default id.
        /// </summary>
        public ClubsSuggestionData GetClubData(string brand, string model, float loft)
        {
            return _clubsData.FirstOrDefault(x => x.Brand == brand && x.Model == model && x.Loft == loft);
        }
        /// <summary>
        /// Returns every row for the triple, because more than one catalog row can share the same
        /// brand, model and loft.
        /// </summary>
        public List<ClubsSuggestionData> GetClubsDataList(string brand, string model, float loft)
        {
            return _clubsData.Where(x => x.Brand == brand && x.Model == model && x.Loft == loft).ToList();
        }
        public List<ClubsSuggestionData> GetClubData(string brand, string model)
        {
            return _clubsData.Where(x => x.Brand == brand && x.Model == model).ToList();
        }
        /// <summary>
        /// Returns only the first club item for the head id, or null when there is none;
        /// GetShaftIds collects all of them.
        /// </summary>
        public PerformanceFittingClubsData GetClubItemData(string clubHeadId)
        {
            return _performanceFittingClubsData.FirstOrDefault(x => x.ClubHeadId == clubHeadId);
        }
        public bool GetKeyImprovement()
        {
            return _questionnaireData.IsLaunchAngleKeyImprovementOpportunity;
        }

        /// <summary>
        /// For each club item with this head id, it finds the shaft rows that share the item's
        /// ShaftId and gathers their Model values without duplicates, in first-seen order. For
        /// example, items with shafts S1 and S2, where both shafts have Model "X", give ["X"]; an
        /// unknown head id gives an empty list.
        /// </summary>
        public List<string> GetShaftModel(string headId)
        {
            var clubs = _performanceFittingClubsData.Where(x => x.ClubHeadId == headId).ToList();
            List<string> shaftModel = new();
            for (int j = 0; j < clubs.Count; j++)
            {
                var data = _performanceFittingShaftData.Where(x => x.ShaftId == clubs[j].ShaftId).ToList();
                for (int i = 0; i < data.Count; i++)
                {
                    if (!shaftModel.Contains(data[i].Model))
                    {
                        shaftModel.Add(data[i].Model);
                    }
                }
            }
            return shaftModel;
        }

        /// <summary>
        /// Walks the data the same way as GetShaftModel but collects ShaftId values. Because the
        /// shaft rows are chosen by ShaftId, each club item adds at most its own id, and only if a
        /// shaft row with that id exists.
        /// </summary>
        public List<string> GetShaftIds(string headId)
        {
            var clubs = _performanceFittingClubsData.Where(x => x.ClubHeadId == headId).ToList();
            List<string> shaftModel = new();
            for (int j = 0; j < clubs.Count; j++)
            {
                var data = _performanceFittingShaftData.Where(x => x.ShaftId == clubs[j].ShaftId).ToList();
                for (int i = 0; i < data.Count; i++)
                {
                    if (!shaftModel.Contains(data[i].ShaftId))
                    {
                        shaftModel.Add(data[i].ShaftId);
                    }
                }
            }
            return shaftModel;
        }
        /// <summary>
        /// Walks the data exactly as GetShaftModel does and collects the same Model values, so it
        /// returns the same list for the same head id.
        /// </summary>
        public List<string> GetShaftModelWithHand(string headId)
        {
            var clubs = _performanceFittingClubsData.Where(x => x.ClubHeadId == headId).ToList();
            List<string> shaftModel = new();
            for (int j = 0; j < clubs.Count; j++)
            {
                var data = _performanceFittingShaftData.Where(x => x.ShaftId == clubs[j].ShaftId).ToList();
                for (int i = 0; i < data.Count; i++)
                {
                    if (!shaftModel.Contains(data[i].Model))
                    {
                        shaftModel.Add(data[i].Model);
                    }
                }
            }
            return shaftModel;
        }
        /// <summary>
        /// Gathers the distinct Flex values across every shaft row with this id, in first-seen
        /// order; an unknown id gives an empty list.
        /// </summary>
        public List<string> GetShaftsFlexModel(string shaftId)
        {
            var data = _performanceFittingShaftData.Where(x => x.ShaftId == shaftId).ToList();
            List<string> flexModel = new();
            for (int i = 0; i < data.Count; i++)
            {
                if (!flexModel.Contains(data[i].Flex))
                {
                    flexModel.Add(data[i].Flex);
                }
            }
            return flexModel;
        }

        /// <summary>
        /// Only the answers and the suggestion rows are cleared. The shaft and club item arrays
        /// remain, so GetClubItemData and the shaft lookups still work after Dispose.
        /// </summary>
        public void Dispose()
        {
            _questionnaireData = null;
            _clubsData = null;
        }
    }
}
