/*
 * A Label subclass that adds no members of its own.
 */
using System.Windows.Controls;

namespace ML
{
    public class MLLabel : Label
    {
    }
}
