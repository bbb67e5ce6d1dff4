/*
 * Holds the scope names sent under App.Api in the registration request body.
 */
using System;
using System.Collections.Generic;

namespace Privifen.Identity.AppRegistration.Models;

public class ApplicationRegistrationApiInfo
{
    public HashSet<string> AllowedScopes { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
