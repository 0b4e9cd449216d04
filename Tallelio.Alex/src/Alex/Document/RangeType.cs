using System;

namespace Tallelio.Alex.Document
{
	/// <summary>
	/// It specifies the granularity of selection.
	/// </summary>
	public enum RangeType {Char,Word,Line};
}
