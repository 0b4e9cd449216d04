/*
 * Carries the outcome of creating a view, namely its result code, the view itself, its placement,
 * title and image index, and lists the placement choices: floating, docked to one side, or inner.
 */
using Tallelio.Alex.Views;

namespace Tallelio.Alex.Features {
	/// <summary>
	///view新規生成結果を通知
	/// </summary>
	public struct ViewCreationResult{ 
        public CommandResult result;
        public IAlView view;
        public ViewPosition position;
        public string title;
        public int imageIndex;
    }

	/// <summary>
	///viewの位置の決め方のオプション
	/// </summary>
	public enum ViewPosition
	{
        Floating,
        DockTop,
        DockBottom,
        DockLeft,
        DockRight,
        Inner
    }

}
