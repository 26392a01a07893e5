
/*
 * Installs the object pool's CreateEx as TTUIPage's synchronous UI loader, only on the first Bind
 * call, guarded by a flag.
 */
namespace TUI.Page
{
    public class TTUIBind : TUGlobalSingleton<TTUIBind>
    {
        private bool isBind;

        public void Bind()
        {
            if (!isBind)
            {
                isBind = true;
                TTUIPage.delegateSyncLoadUI = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.CreateEx;
            }
        }
    }
}
