// Stand-in for Boo.Lang, the Boo language runtime (not served by NuGet): its Hash is a Hashtable.
using System.Collections;

namespace Boo.Lang
{
    public class Hash : Hashtable { }
}
