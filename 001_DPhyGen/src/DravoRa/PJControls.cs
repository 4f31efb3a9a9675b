/*
 * Provides a static check that an enum argument holds a declared value, plus the event data that
 * carries the new System.Drawing.Color when a color changes.
 */
namespace DravoRa
{
	using System;
	using System.ComponentModel;

	#region Helper classes
	public class Utils2  {
		private Utils2() {
		}

		/// <summary>
		/// Enum.IsDefined matches only declared members, so an undeclared combination of flag
		/// values is rejected too.
		/// </summary>
		public static void CheckValidEnumValue(string argumentName, object
			enumValue, Type enumClass) {
			if (!Enum.IsDefined(enumClass, enumValue)) {
				throw new InvalidEnumArgumentException(argumentName, (int)enumValue, 
					enumClass);
			}
		}
	}
	#endregion
	#region TrackBarColor event args
	public class ColorChangedEventArgs : EventArgs {
		private System.Drawing.Color color;
		public ColorChangedEventArgs(System.Drawing.Color color) {
			this.color = color;
		}
		public System.Drawing.Color Color {
			get {return color;}
		}
	}
	#endregion
}
