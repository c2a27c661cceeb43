using System;
namespace NetworkCrashSimulator.Generic {
	/// <summary>
	/// This class is a container class for ComboBoxes.
	/// </summary>
	public class ComboItem {
		/// <summary>
		/// The object returned when the item is selected; ComboBox holds the whole item, not just
		/// the text.
		/// </summary>
		private object bindingValue;
		/// <summary>
		/// The contents of this property is used to be passed back by the method.
		/// </summary>
		public object BindingValue {
			get {
				return bindingValue;
			}
		}
		private object displayValue;
		/// <summary>
		/// The contents of this property is used to be displayed in the ComboBox.
		/// </summary>
		public object DisplayValue {
			get {
				return displayValue;
			}
		}
		/// <summary>
		/// This is the main contructor of the method.
		/// It receives the values to be diplayed and to be returned.
		/// </summary>
		/// <param name="aBindingValue">This value will be returned when the item is selected.</param>
		/// <param name="aDisplayValue">This value will be displayed on the ComboBox.</param>
		public ComboItem(object aBindingValue, object aDisplayValue) {
			bindingValue = aBindingValue;
			displayValue = aDisplayValue;
		}
		/// <summary>
		/// This method returns the DisplayValue to the ComboBox.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// The ComboBox displays this text; a null display value gives an empty string.
			return Convert.ToString(displayValue);
		}
	}
}
