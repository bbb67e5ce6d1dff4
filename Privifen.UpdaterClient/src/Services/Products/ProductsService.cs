/*
 * Builds the list of updatable products by pairing each package the server offers with the version
 * installed locally. Installed versions come from the system programs list. When the announcement
 * service reports the announcement client as installed, that client's entry is added, because the
 * programs listing does not find it. OS info is fetched only to decide whether permission errors
 * during the announcement lookup raise warnings, which happens on Windows alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Privifen.DeviceUpdater.Models.ClientStatus;
using Privifen.UpdaterClient.Models;
using Privifen.UpdaterClient.Services.Announcement;
using Privifen.UpdaterClient.Services.LocalSystem.OSInfoServices;
using Privifen.UpdaterClient.Services.LocalSystem.SystemProgramsServices;
using Privifen.UpdaterClient.Services.Server;

namespace Privifen.UpdaterClient.Services.Products
{
    public class ProductsService : IProductsService
    {
        private readonly IServerService serverService;
        private readonly ISystemProgramsService systemProgramsService;
        private readonly IAnnouncementService announcementService;
        private readonly IOSInfoService oSInfoService;

        public ProductsService(IServerService serverService, ISystemProgramsService systemProgramsService, IAnnouncementService announcementService, IOSInfoService oSInfoService)
        {
            this.serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
            this.systemProgramsService = systemProgramsService ?? throw new ArgumentNullException(nameof(systemProgramsService));
            this.announcementService = announcementService ?? throw new ArgumentNullException(nameof(announcementService));
            this.oSInfoService = oSInfoService ?? throw new ArgumentNullException(nameof(oSInfoService));
        }

        /// <summary>
        /// An empty productId is passed to the server as it is, and the caller's productId also
        /// decides whether the announcement fallback below applies.
        /// </summary>
        public async Task<IReadOnlyCollection<ProductUpdateInfo>> GetAvailableProductsAsync(string productId = "", CancellationToken cancellationToken = default)
        {
            var availablePackages = await serverService.GetAvailablePackagesAsync(productId, cancellationToken);
            var installedPrograms = systemProgramsService.GetInstalledProgramInfos(null!).ToList();
            var osInfo = await oSInfoService.GetOsInfoAsync(cancellationToken);

            // The announcement client is not a service and therefore won't appear in the installed programs lists.
            // If the announcement client is installed, add it to the installedPrograms list
            var (isAnnouncementInstalled, announcementInstalledProgInfo) = await announcementService
                .TryGetAnnouncementInstalledProgramInfoAsync(warnOnPermissionsError: osInfo.Platform == Constants.Platform.Windows, cancellationToken, null!);
            // The entry is added only when the flag is true and the info is non-null, so a true
            // flag without info adds nothing.
            if (isAnnouncementInstalled && announcementInstalledProgInfo != null)
                installedPrograms.Add(announcementInstalledProgInfo);

            // Each available package yields one entry. For example, package Id "A" with Version
            // "2.0", and an installed program whose ProductName is "A" with Version "1.5", gives
            // AvailableVersion "2.0" and InstalledVersion "1.5". With no match and no fallback,
            // InstalledVersion is the empty string.
            return [.. availablePackages
				.Select(product =>
				{
					// Installed programs are matched by comparing their ProductName with the
					// package Id, and the first match wins.
					string? installedVersion = installedPrograms.FirstOrDefault(p => p.ProductName == product.Id)?.Version;
					// When the announcement client is installed and its packages are asked for, a
					// package without a match takes the version of the entry with this fixed
					// ProductId, if one exists.
					if (installedVersion == null && isAnnouncementInstalled && productId == Constants.Announcements.ObdeniaAnnouncementProductId)
						installedVersion = installedPrograms.FirstOrDefault(p => p.ProductId == Constants.Announcements.ObdeniaAnnouncementProductId)?.Version;

					return new ProductUpdateInfo
					{
						ProductId = product.Id,
						ProductName = product.Name,
						AvailableVersion = product.Version,
						InstalledVersion = installedVersion ?? string.Empty
					};
				})];
        }
    }
}
