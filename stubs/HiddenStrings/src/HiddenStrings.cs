/*
 * Stand-in for the obfuscator's hidden-string tables and init calls, which the tree calls but does
 * not hold. A string call returns a token that names its argument ("#266"), never text: nothing
 * is decoded. An init call does nothing. Each class stands in the namespace its callers reach;
 * the generic names Strings and StringTable stand only in their callers' own namespaces, so they
 * shadow no other type of that name.
 */
namespace MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP
{
    public static class PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB
    {
        public static string jaF3pdf1Vb(int id) => "#" + id;
    }
}

namespace AFADBNNFGIEMJAKJOKMJKAPFINHAKFPMJDMH
{
    public static class GILDHMPEPAMPHDJCMAAJNJHADJEFCPMEHEPD
    {
        public static void KBMBIBKMIJCIJLACGEACOJHGBNAMMOOCPIJP()
        {
        }

        public static void AFDFBFGGIJMBEAPLFKFEAMIJFKLICJCAKPBP()
        {
        }
    }
}

namespace SM.Dashboard
{
    public static class Strings
    {
        public static string jaF3pdf1Vb(int id) => "#" + id;
    }
}

namespace SM.Tools.Wizards
{
    public static class StringTable
    {
        public static string Get(int id) => "#" + id;
    }

    public static class RuntimeInitializer
    {
        public static void Initialize()
        {
        }
    }
}

public static class EncodedStrings
{
    public static string Get(int id) => "#" + id;

    public static string Decode(string encoded) => "#" + encoded;
}

public static class StringResources
{
    public static string Get(int id) => "#" + id;
}

public static class ProtectedStrings
{
    public static string Get(int id) => "#" + id;
}

public static class CipherExtensionSample
{
    public static string DecodeTextColumn(string encoded) => "#" + encoded;
}
