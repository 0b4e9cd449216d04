/*
 * Declares an update listener, a visitor with one method per object kind that each return an
 * object, and enums for RMC model, use type, parity and flow control.
 */
namespace Tallelio.Alex.Objects
{
	public interface IAlObjectListener 
	{
		void Updated(AlexObject obj);
	}

	public interface IAlexVisitor
	{
		object RMCTree(RMCTree target);
		object RMC(RMC target);
		object RMCPort(RMCPort target);
		object TargetDevice(TargetDevice target);
	}

	/// <summary>
	/// Model values are explicit and not sequential; Unknown is 0 here, while the other enums in
	/// this file use -1 for Unknown.
	/// </summary>
	public enum RMCModel {Unknown=0,
						  MP200    =2,
						  MP1200   =12,
						  SX2400   =24,
						  SX3200   =32,
						  SX4800   =48};

	
	public enum UseType {Unknown=-1,
						 DeviceConnection=1,
						 SerialConsole=2,
						 Modem=3};

	public enum Parity    {Unknown=-1,None=0,Odd=1,Even=2};
	public enum FlowControl {Unknown=-1,None=0,Software=1,Hardware=2};
}
