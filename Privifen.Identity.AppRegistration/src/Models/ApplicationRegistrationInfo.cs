using System;
using System.Collections.Generic;

namespace Privifen.Identity.AppRegistration.Models;

public class ApplicationRegistrationInfo
{
    // nullable values use null-forgiving operator to always appear non-null
    // when referencing these entries. Validation is handled at startup via
    // ApplicationRegistrationOptionsValidator.

    public string NameIdentifier { get; set; } = null!;

    /// <summary>
    /// Sent in the registration request body with the other fields.
    /// </summary>
    public string Secret { get; set; } = null!;

    public string DisplayName { get; set; } = null!;

    public string Description { get; set; } = null!;

    public string PrimaryBaseUri { get; set; } = null!;

    public HashSet<string> AdditionalBaseUris { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public string? LogoPath { get; set; }

    /// <summary>
    /// Left as Guid.Empty, it fails validation, so it must be set.
    /// </summary>
    public Guid UserId { get; set; } = Guid.Empty;

    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Null leaves this section out. UserInterface is validated only when present.
    /// </summary>
    public ApplicationRegistrationApiInfo? Api { get; set; } = null;

    public ApplicationRegistrationUserInterfaceInfo? UserInterface { get; set; } = null;
}
