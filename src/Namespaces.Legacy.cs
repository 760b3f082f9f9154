// Namespaces of the plug-in that L360_OrganizationPreActionProvider and L360OrganizationActionProvider import but take nothing from.
namespace Dramedex.Transact.Apps { }
namespace Dramedex.Providers.ActionProviders.Common { }
