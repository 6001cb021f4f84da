// Table generator of the POS site; the Document Report page only creates it.
namespace ClsGenTable
{
    public class genTable
    {
    }
}
