// Stand-in for System.Management, Windows' WMI, which Mono does not implement (its
// ManagementObjectSearcher.Get() throws NotImplementedException). It answers Win32_BaseBoard from
// Linux's DMI files: board_name as Product and board_serial as SerialNumber, an unreadable value
// as "". Where no board is found, and for any other class, the collection is empty.
using System.Collections;
using System.IO;

namespace System.Management
{
	public class SelectQuery
	{
		public string ClassName;

		public SelectQuery(string className)
		{
			ClassName = className;
		}
	}

	public class ManagementObjectSearcher
	{
		private SelectQuery query;
		private const string DmiFolder = "/sys/class/dmi/id/";

		public ManagementObjectSearcher(SelectQuery query)
		{
			this.query = query;
		}

		public ManagementObjectCollection Get()
		{
			ManagementObjectCollection result = new ManagementObjectCollection();
			if (query.ClassName == "Win32_BaseBoard" && File.Exists(DmiFolder + "board_name"))
			{
				ManagementObject board = new ManagementObject();
				board.Properties.Add("Product", Read("board_name"));
				board.Properties.Add("SerialNumber", Read("board_serial"));
				result.Add(board);
			}
			return result;
		}

		private static string Read(string name)
		{
			try
			{
				return File.ReadAllText(DmiFolder + name).Trim();
			}
			catch (Exception)
			{
				return "";
			}
		}
	}

	public class ManagementObjectCollection : ArrayList
	{
	}

	public class ManagementObject
	{
		public PropertyDataCollection Properties = new PropertyDataCollection();
	}

	public class PropertyDataCollection
	{
		private Hashtable items = new Hashtable();

		public PropertyData this[string name]
		{
			get { return (PropertyData) items[name]; }
		}

		internal void Add(string name, object value)
		{
			items[name] = new PropertyData(value);
		}
	}

	public class PropertyData
	{
		public object Value;

		internal PropertyData(object value)
		{
			Value = value;
		}
	}
}
