/*
 * Exception carrying a message and, optionally, the exception that caused it.
 */
using System;

namespace Tallelio.Alex.Data
{
	public class AlexDAOException : Exception {
		public AlexDAOException(string message) : base(message) {
		}

		public AlexDAOException(string message, Exception inner) : base(message, inner) {
		}
	}
}
