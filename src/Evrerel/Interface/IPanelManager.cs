/*
 * Declares the contract for closing a panel and the enum that names each kind of panel.
 */
namespace Evrerel.Interface
{
    public interface IPanelManager
    {
        void ClosePanel(Panel panel);
    }

    public enum PanelType
    {
        Search,
        Settings,
        SkyLive,
        Help,
        Share,
        Info,
        Menu,
        Store,
        AlertOk,
        AlertOkCancel,
        Tutorial,
        NagScreen,
        TimePick,
        Calendar,
        Rate
    }
}
