/*
 * Claims route transform entries keyed "ServiceProxyName", which ServiceProxyConfig puts on every
 * route it builds, and turns each one into a TokenExchangeRequestTransform for that proxy.
 */
using System;
using System.Collections.Generic;
using Yarp.ReverseProxy.Transforms;
using Yarp.ReverseProxy.Transforms.Builder;

namespace Privifen.WebPlatform.ServiceProxy;

internal sealed class ServiceProxyTransformFactory : ITransformFactory
{
    internal const string ServiceProxyNameTransformKey = "ServiceProxyName";

    /// <inheritdoc />
    public bool Validate(TransformRouteValidationContext context, IReadOnlyDictionary<string, string> transformValues)
    {
        // Returning false means this factory does not handle the entry, so YARP can offer it to
        // other transform factories.
        if (!transformValues.TryGetValue(ServiceProxyNameTransformKey, out var proxyName))
        {
            return false;
        }

        // A blank value is reported as an error, but true is still returned because the key
        // belongs to this factory.
        if (string.IsNullOrWhiteSpace(proxyName))
        {
            context.Errors.Add(new ArgumentException($"Value for key {ServiceProxyNameTransformKey} cannot be null or whitespace if defined.", nameof(transformValues)));
        }

        return true;
    }

    /// <inheritdoc />
    public bool Build(TransformBuilderContext context, IReadOnlyDictionary<string, string> transformValues)
    {
        if (!transformValues.TryGetValue(ServiceProxyNameTransformKey, out var serviceProxyName))
        {
            return false;
        }

        // One transform instance is created per route and is shared by every request on that
        // route.
        context.RequestTransforms.Add(new TokenExchangeRequestTransform(serviceProxyName));

        return true;
    }
}
