// Stand-in for the namespace of the device native plug-in: src names DeviceNativePlugin only in using lines.
namespace DeviceNativePlugin
{
}
