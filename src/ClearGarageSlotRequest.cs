/*
 * Replaces the machine model of the garage slot set through Inject with a new MachineModel; Inject
 * must run before Execute.
 */
using Svelto.ServiceLayer;

internal sealed class ClearGarageSlotRequest : IServiceRequest<uint>, PurchaseCommand, IServiceRequest
{
	public void Inject(uint slot)
	{
		this.slot = slot;
	}

	public void Execute()
	{
		GarageSlotData slotData = SessionState2.eed[this.slot];
		slotData.machineModel = new MachineModel();
	}

	private uint slot;
}
