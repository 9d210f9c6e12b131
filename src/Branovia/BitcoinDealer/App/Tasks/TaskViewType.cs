/*
 * Ways a tutorial step is shown; None is the zero default.
 */
namespace Branovia.BitcoinDealer.App.Tasks
{
    public enum TaskViewType
    {
        None,
        TextTask,
        ClickTask,
        HoleTask,
        ClenClickTask
    }
}
