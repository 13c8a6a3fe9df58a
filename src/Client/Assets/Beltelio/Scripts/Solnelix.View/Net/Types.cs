// Declares the namespace Solnelix.Net.Types that the mission services' responses import.
namespace Solnelix.Net.Types
{
}
