// Stand-in for plugins whose namespaces the scripts name in a `using` but take nothing from
// (MasterAudio, PlayMaker, the Opencoding console, tk2d's tile maps, a utilities library): a
// namespace only exists for another assembly when it holds a type, so each holds one internal
// marker class and nothing else.
namespace DarkTonic.MasterAudio { internal static class Marker { } }
namespace HutongGames.PlayMaker { internal static class Marker { } }
namespace Opencoding.CommandHandlerSystem { internal static class Marker { } }
namespace Opencoding.CommandHandlers { internal static class Marker { } }
namespace Opencoding.Console { internal static class Marker { } }
namespace tk2dRuntime.TileMap { internal static class Marker { } }
namespace Common.Utils { internal static class Marker { } }
