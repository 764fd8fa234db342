// Namespaces that app files import without using any of their types; declaring them lets those
// imports compile.
namespace DradaTra.LoveCleanStreets.Droid.Infrastructure { }
namespace DradaTra.LoveCleanStreets.Droid.Fragments { }
namespace DradaTra.LoveCleanStreets.Droid.Helpers.Cross { }
namespace DradaTra.LoveCleanStreets.Droid.Implementation.Page.Services { }
namespace DradaTra.Mobile.Core.Implementation.Services { }
