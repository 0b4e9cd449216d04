namespace Tallelio.Alex.Features
{
	/// <summary>
	/// 実行結果を表すコード
	/// </summary>
	public enum CommandResult {Succeeded,Cancelled,Failed,Ignored};

	/// <summary>
	/// 機能のターゲット
	/// </summary>
	public enum FeatureTarget{Unknown,MotherTree,RMC,Port,Device,FileMenu,EditMenu,ConsoleMenu,ViewMenu,ToolMenu};
}
