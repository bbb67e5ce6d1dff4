/*
 * Declares a cancellable product query; productId defaults to an empty string and the token to
 * default.
 */
using Privifen.UpdaterClient.Models;

namespace Privifen.UpdaterClient.Services.Products;

public interface IProductsService
{
    public Task<IReadOnlyCollection<ProductUpdateInfo>> GetAvailableProductsAsync(string productId = "", CancellationToken cancellationToken = default);
}
