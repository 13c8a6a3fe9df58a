// Namespaces that the game imports but whose types were never part of this client: declared empty.
namespace Solnelix.Api.Model { }
namespace Solnelix.Api.Client { }
namespace Solnelix.RedDot { }
namespace Beltelio.Api { }
namespace Beltelio.Core { }
namespace Beltelio.Security { }
namespace Beltelio.Gui.HttpRequest { }
namespace Beltelio.Modules.HttpResponseHandling { }
namespace Beltelio.Operations.UnityWWW { }
namespace Beltelio.Operations.Utilities { }
namespace Solnelix.Consts { }
namespace Solnelix.UI { }
namespace Beltelio.ServiceCore { }
namespace UI { }
namespace MyJsonData { }
namespace MLN { }
