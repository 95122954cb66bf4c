/*
 * Holds brand-management save data (stocked clubs, excluded brands and a brand limit), persisted
 * as JSON under a fixed file name; Deserialize reads a whole instance back through the given
 * serializer.
 */
using System.Collections.Generic;
using System.IO;
using Zenlanix.Saving;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.SaveDataModels
{
    [CreateAssetMenu(fileName = "BrandManagementDataModel-", menuName = "Zenlanix/Saving/BrandManagementDataModel")]
    public class BrandManagementDataModel : SaveDataModel
    {
        private const string FileName = "BrandManagement";

        public List<InventoryClubModel> clubsInStock;
        public List<string> excludedBrands;
        public int maxBrandsCount;

        public override string PersistentJsonFileName => FileName;

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return (BrandManagementDataModel)jsonSerializer.Deserialize(file, typeof(BrandManagementDataModel));
        }

        public void ResetData()
        {
            // The null-conditional calls empty existing lists without allocating new ones;
            // maxBrandsCount is left unchanged.
            clubsInStock?.Clear();
            excludedBrands?.Clear();
        }
    }
}
