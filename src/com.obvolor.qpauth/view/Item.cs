/*
 * A plain name/value pair with read-write properties, held as one drop-down list entry.
 */
namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 下拉列表框的数据项
	/// </summary>
	public class Item
	{
		private string name;
		private string value;

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}
}
