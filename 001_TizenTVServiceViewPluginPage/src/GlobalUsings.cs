global using Tizen.TV.Service.ViewPlugin.Common;
global using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;
