// Stand-in for the DowUtils library: src/ imports the namespace (`using DowUtils;`) but uses nothing from it.
namespace DowUtils
{
}
