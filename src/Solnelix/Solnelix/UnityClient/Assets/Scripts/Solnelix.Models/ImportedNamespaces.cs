// Namespaces that the models import but whose types were never part of this client: declared empty.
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
