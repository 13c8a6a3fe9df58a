// Stand-in for the namespaces of Candlelight's HyperText asset (Candlelight.UI): src names them only in using lines.
namespace Candlelight.UI
{
}
