/*
 * Declares an exception for data type errors and an abstract base for objects that reset their
 * fields, write themselves into a DataRow, and read themselves back from one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Kouteizu.DataType;

namespace Kouteizu.Network {

#region Public Enum, Flags, Delegate, Interface, Class

	public class KZDataTypeException : Exception {
		public KZDataTypeException(string message) : base(message) {
		}
	}

#endregion


	public abstract class AbstractARC {
		public abstract void SetDefaultValues();

		public abstract void ConvertTo(DataRow row);

		/// <summary>
		/// Implementations return whether the row was accepted and may register themselves in the
		/// passed maps.
		/// </summary>
		public abstract bool ConvertFrom(DataRow row,
										 Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar,
										 Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar);
	};

}
