/*
 * Signals that an entry's control holds no usable input. GetValue turns it into null, and
 * TryCancel returns false quietly instead of logging.
 */
using System;

namespace App.Controls
{
	public class EmptyValueException : Exception
	{
		public EmptyValueException(string message) : base(message)
		{
		}
	}
}
