using System.Collections.Generic;
using UnityEngine;
using Zenlanix.Tags;

namespace Zenlanix.Workflows
{
	/// <summary>
	/// Shares the same tags between instances of this component.
	/// </summary>
	public class TagSyncComponent : MonoBehaviour, IMirroring
	{
		[SerializeField]
		private List<Tag> syncTags = new List<Tag>();

		public bool IsMirror { get; set; }

		private void Start()
		{
			Synchronize();
		}

		public void Synchronize()
		{
			// Only active objects are found. With just this one found there is nothing to share.
			TagSyncComponent[] mirroringComponents = FindObjectsOfType<TagSyncComponent>();

			if (mirroringComponents.Length == 1)
			{
				return;
			}

			TagSyncComponent tagSyncComponent = null;
		
			foreach (var component in mirroringComponents)
			{
				// When there are more than two, the last other component found is used.
				if (component != this)
				{
					tagSyncComponent = component;
				}
			}

			SynchronizeTags(tagSyncComponent);
		}

		private void SynchronizeTags(TagSyncComponent tagSyncComponent)
		{
			// The list reference is shared rather than copied, so instances end up using one list
			// object. This replaces any tags this instance held before.
			syncTags = tagSyncComponent.syncTags;
		}

		/// <summary>
		/// Adds a [Tag](Tag) to this synchronized "deck".
		/// </summary>
		public void AddTag(Tag tag)
		{
			syncTags.Add(tag);
			Synchronize();
		}

		/// <summary>
		/// Removes a [Tag](Tag) from this synchronized "deck".
		/// </summary>
		public void RemoveTag(Tag tag)
		{
			syncTags.Remove(tag);
			Synchronize();
		}

		/// <summary>
		/// Gets zero or more [Tag](Tag) from this synchronized "deck".
		/// </summary>
		public List<Tag> GetTags()
		{
			return syncTags;
		}

		public void Reset()
		{
			// Clearing the list also empties it for every instance that shares it.
			syncTags.Clear();
		}
	}
}
