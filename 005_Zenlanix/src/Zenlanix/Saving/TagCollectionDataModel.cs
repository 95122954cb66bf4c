/*
 * Saves the tag libraries and the guid of the current one as TagCollection JSON, and reads them
 * back as this concrete type for the save library.
 */
using System.Collections.Generic;
using System.IO;
using Zenlanix.Tags;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving {
	[CreateAssetMenu(fileName = "TagCollectionDataModel-",
		menuName = "Zenlanix/Saving/TagCollectionDataModel")]
	public class TagCollectionDataModel : SaveDataModel {
		private const string FileName = "TagCollection";
		public override string PersistentJsonFileName => FileName;

		[Header("Tag Library Collection")]
		public List<SerializableTagLibrary> Libraries;

		/// <summary>
		/// Kept as a plain string. Nothing in this class checks that it matches a library in
		/// Libraries.
		/// </summary>
		public string currentLibraryGuid;

		public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file) {
			return jsonSerializer.Deserialize(file, typeof(TagCollectionDataModel)) as TagCollectionDataModel;
		}
	}
}
