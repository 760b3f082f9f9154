// Namespaces of the plug-in that its files import but take nothing from.
namespace Dramedex.Helpers { }
namespace Dramedex.Models.ResponseModels { }
namespace Dramedex.Models.RequestModels { }
namespace Dramedex.Data { }
namespace Dramedex.Data.ResponseObjects { }
namespace Dramedex.zzCustomer.Helpers { }
namespace Dramedex.Providers.DocumentProviders { }
namespace Dramedex.Transact.Helpers { }
namespace Dramedex.Transact.Apps { }
namespace Dramedex.Providers.ActionProviders.Common { }
