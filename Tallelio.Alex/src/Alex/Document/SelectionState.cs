/*
 * Defines four named selection states: None, Pivot, Expansion and Fixed.
 */
namespace Tallelio.Alex.Document
{
	public enum SelectionState {None,Pivot,Expansion,Fixed} 
}
