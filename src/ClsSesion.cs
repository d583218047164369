/*
 * A ClsDbSupport under another name, adding no members of its own.
 */
namespace Sydanix
{
    public class ClsSesion : ClsDbSupport
    {
        public ClsSesion() : base() { }
    }
}
