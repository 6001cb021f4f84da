// Utilities of the POS site; the Document Report page only creates it.
namespace ClsUtils
{
    public class Utils
    {
    }
}
