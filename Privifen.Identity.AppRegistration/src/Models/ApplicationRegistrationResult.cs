/*
 * Outcome of RegisterAsync: either the stored Application or the Exception that stopped
 * registration. The MemberNotNullWhen attributes let callers read Value or Error without null
 * warnings after checking Succeeded.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Privifen.Identity.AppRegistration.Models;

public class ApplicationRegistrationResult
{
    [MemberNotNullWhen(true, nameof(Value))]
    [MemberNotNullWhen(false, nameof(Error))]
    public bool Succeeded { get; init; }

    [MemberNotNullWhen(false, nameof(Value))]
    [MemberNotNullWhen(true, nameof(Error))]
    public bool Failed => !Succeeded;

    public Application? Value { get; init; }

    public Exception? Error { get; init; }

    public static ApplicationRegistrationResult Success(Application value)
    {
        ArgumentNullException.ThrowIfNull(value);

        return new() { Value = value, Error = null, Succeeded = true };
    }

    public static ApplicationRegistrationResult Fail(Exception error)
    {
        ArgumentNullException.ThrowIfNull(error);

        return new() { Value = null, Error = error, Succeeded = false };
    }

    /// <summary>
    /// These conversions let RegisterAsync simply return an Application or an Exception. Both go
    /// through factories that throw on null.
    /// </summary>
    public static implicit operator ApplicationRegistrationResult(Application value) => Success(value);
    public static implicit operator ApplicationRegistrationResult(Exception error) => Fail(error);
}
