// Engine stand-in: IntString, an integer kept with its text, the text made again only when the number or its format changes.
namespace Paris.Engine.Types
{
	/// <summary>
	/// An integer and its text by Format, made when the value or the format changes.
	/// </summary>
	public class IntString
	{
		private int value;

		private string format = "{0}";

		private string stringValue;

		public int Value
		{
			get { return value; }
			set
			{
				if (this.value != value || stringValue == null)
				{
					this.value = value;
					stringValue = null;
				}
			}
		}

		/// <summary>
		/// The composite format of the text, such as "{0:n0}".
		/// </summary>
		public string Format
		{
			get { return format; }
			set
			{
				format = value;
				stringValue = null;
			}
		}

		public string StringValue
		{
			get
			{
				if (stringValue == null)
				{
					stringValue = string.Format(format ?? "{0}", value);
				}
				return stringValue;
			}
		}

		public override string ToString()
		{
			return StringValue;
		}

		public static explicit operator IntString(int value)
		{
			IntString result = new IntString();
			result.Value = value;
			return result;
		}
	}
}
