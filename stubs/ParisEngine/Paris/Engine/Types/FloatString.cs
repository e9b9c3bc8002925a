// Engine stand-in: FloatString, a number kept with its text, the text made again only when the number or its format changes.
namespace Paris.Engine.Types
{
	/// <summary>
	/// A float and its text by Format (a composite format such as "{0:0.0}"); the text is made
	/// when the value or the format changes, or set directly.
	/// </summary>
	public class FloatString
	{
		private float value;

		private string format = "{0}";

		private string stringValue;

		public float Value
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

		public string Format
		{
			get { return format; }
			set
			{
				format = value;
				stringValue = null;
			}
		}

		/// <summary>
		/// The value as text; setting it shows that text until the value or the format changes.
		/// </summary>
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
			set { stringValue = value; }
		}
	}
}
