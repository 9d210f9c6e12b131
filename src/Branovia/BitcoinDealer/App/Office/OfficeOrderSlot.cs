/*
 * Six order slots after None, so Slot1 has the value one.
 */
namespace Branovia.BitcoinDealer.App.Office
{
    public enum OfficeOrderSlot
    {
        None,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6
    }
}
