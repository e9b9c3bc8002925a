// Engine stand-in: IntString, an integer kept with its text, the text made again only when the number changes.
namespace Paris.Engine.Types
{
	/// <summary>
	/// An integer and its text, made when the value changes.
	/// </summary>
	public class IntString
	{
		private int value;

		private string stringValue;

		public int Value
		{
			get { return value; }
			set
			{
				if (this.value != value || stringValue == null)
				{
					this.value = value;
					stringValue = value.ToString();
				}
			}
		}

		public override string ToString()
		{
			return stringValue ?? value.ToString();
		}

		public static explicit operator IntString(int value)
		{
			IntString result = new IntString();
			result.Value = value;
			return result;
		}
	}
}
