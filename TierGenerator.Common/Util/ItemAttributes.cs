/*
 * Value type that bundles three flags and a service name, set together through the constructor or
 * one by one. Because it is a struct, assignment copies it, so changing a copy's properties leaves
 * the original unchanged.
 */
namespace TierGenerator.Common.Util
{
	public struct ItemAttributes
	{
		private bool isLocal;
		private bool isItemInfo;
		private bool isListItem;
		private string includeServiceName;

		public bool IsLocal
		{
			get { return isLocal; }
			set { isLocal = value; }
		}

		public bool IsItemInfo
		{
			get { return isItemInfo; }
			set { isItemInfo = value; }
		}

		public bool IsListItem
		{
			get { return isListItem; }
			set { isListItem = value; }
		}

		public string IncludeServiceName
		{
			get { return includeServiceName; }
			set { includeServiceName = value; }
		}

		public ItemAttributes(bool isLocal, bool isItemInfo, bool isListItem, string includeServiceName)
		{
			this.isLocal = isLocal;
			this.isItemInfo = isItemInfo;
			this.isListItem = isListItem;
			this.includeServiceName = includeServiceName;
		}
	}
}
