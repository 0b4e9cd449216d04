/*
 * Base for features that build a view from a target object and a command ID, returning the view
 * together with a result code.
 */
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.Features
{
	public abstract class AlViewFactory : AlFeature
	{
		/// <summary>ターゲットと コマンド ID からビューを作成する</summary>
		public abstract ViewCreationResult CreateView(AlexObject target, string command_id);

	}
}
