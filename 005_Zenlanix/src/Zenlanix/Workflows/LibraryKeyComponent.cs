/*
 * Keeps a guid key for this object in two forms, the serialized string and the parsed Guid, and
 * passes the string to a sibling EventRaiser so RaiseKeyEvent can send it. Start parses the
 * serialized string once, and SetGuidKey keeps both forms and the event payload in step.
 */
using System;
using UnityEngine;

using Zenlanix.Tools;
using Zenlanix.Events;

namespace Zenlanix.Workflows
{
    public class LibraryKeyComponent : MonoBehaviour, IGuid
    {
        // Serialized --------------------------------------------------
        #region Serialized

        [SerializeField]
        private string stringKey = string.Empty;

        #endregion

        // Private ---------------------------------------------------
        #region Private

        private Guid guidKey;
        private EventRaiser eventRaiser;

        #endregion

        // Initialization ---------------------------------------------------
        #region Initialization

        private void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Needs an EventRaiser on the same GameObject, because SetGuidKey writes to it
            // straight away.
            eventRaiser = GetComponent<EventRaiser>();
            // A string that does not parse leaves guid at its default, and SetGuidKey then
            // overwrites stringKey with that default's text.
            Guid.TryParse(stringKey, out Guid guid);
            SetGuidKey(guid);
        }

        #endregion

        // Public ---------------------------------------------------
        #region Public

        //Returns the string guid
        public string GetKey()
        {
            return stringKey;
        }

        //Returns the guid guid
        public Guid GetGuidKey()
        {
            return guidKey;
        }

        public void SetGuidKey(Guid guid)
        {
            // Guid.ToString gives the hyphenated form, so a key entered in braces or without
            // hyphens is stored in that normalized form.
            stringKey = guid.ToString();
            guidKey = guid;

            eventRaiser.eventToRaise.sentString = stringKey;
        }

        public void RaiseKeyEvent()
        {
            // The payload is reassigned before raising, so the event carries the current key even
            // if sentString was changed after the key was set.
            eventRaiser.eventToRaise.sentString = stringKey;
            eventRaiser.RaiseEvent();
        }
        #endregion
    }
}
