/*
 * Declares menu actions such as opening items, markets and sharing, plus a source of menu
 * definitions.
 */
namespace Evrerel.Interface.Menu
{
    public interface IMenu
    {
        void OpenItem(string name);
        void OpenMarket(string path);
        void Share();
    }

    public interface IMenuProvider
    {
        MenuDefinition GetMenu();
    }
}
