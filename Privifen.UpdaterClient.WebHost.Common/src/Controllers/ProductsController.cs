using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Privifen.UpdaterClient.Models;
using Privifen.UpdaterClient.Services.Products;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Privifen.UpdaterClient.WebHost.Common.Controllers;

/// <summary>
/// Products controller.
/// </summary>
[ApiController]
[AllowAnonymous]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/[Controller]/")]
public class ProductsController : Controller
{
    private readonly IProductsService productsService;

    /// <summary>
    /// Constructs a <see cref="ProductsController" />.
    /// </summary>
    /// <param name="productsService">Product info service.</param>
    public ProductsController(IProductsService productsService)
    {
        // Fails when the controller is built if the service is missing, not on the first request.
        this.productsService = productsService ?? throw new ArgumentNullException(nameof(productsService));
    }

    /// <summary>
    /// Gets product update versions for all products managed by the UpdaterClient.
    /// </summary>
    /// <param name="productId">Name Id of a product to get version number of.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    [HttpGet]
    [ProducesResponseType(typeof(IReadOnlyCollection<ProductUpdateInfo>), 200)]
    [ProducesResponseType(500)]
    public virtual async Task<IActionResult> GetAvailablePackagesAsync([FromQuery]string productId, CancellationToken cancellationToken)
    {
        // productId is passed on unchanged, and is null when the query omits it. Whether it
        // narrows the result is left to the service.
        IReadOnlyCollection<ProductUpdateInfo> productInfos = await productsService.GetAvailableProductsAsync(productId, cancellationToken).ConfigureAwait(false);

        // An empty collection still answers 200.
        return Ok(productInfos);
    }
}
