/*
 * Shape of the application record returned by the registration endpoint, read from its JSON
 * response by IdentityAppRegistrant.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace Privifen.Identity.AppRegistration.Models;

public class Application
{
    public Guid Id { get; set; }

    public string? PrimaryBaseUri { get; set; }

    public HashSet<string> AdditionalBaseUris { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public Guid ApiClientId { get; set; }

    public Guid UserId { get; set; }

    public string? NameIdentifier { get; set; }

    public string? DisplayName { get; set; }

    public string? Description { get; set; }

    public string? LogoUri { get; set; }

    public bool Enabled { get; set; }

    public ApplicationVisibility ApplicationVisibility { get; set; }

    /// <summary>
    /// Sets created by this initializer compare entries ordinally and ignore case.
    /// </summary>
    public HashSet<string> AllowedApiScopes { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
