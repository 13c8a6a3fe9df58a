// Stand-in for the namespace of Photon's client library (Photon3Unity3D.dll): src names it only in a using line.
namespace ExitGames.Client.Photon
{
}
