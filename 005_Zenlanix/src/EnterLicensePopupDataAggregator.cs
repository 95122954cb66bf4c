/*
 * Empty subclass of DataAggregatorBase; it inherits all behavior unchanged.
 */
using Zenlanix.Base;
using Zenlanix.Extensions;
using Zenlanix.Networking;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class EnterLicensePopupDataAggregator : DataAggregatorBase
{
}
