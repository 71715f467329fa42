/*
 * Declares a parameterless void delegate type for the QuateVia namespace.
 */
namespace QuateVia
{
    public delegate void DefaultDelegate();
}
