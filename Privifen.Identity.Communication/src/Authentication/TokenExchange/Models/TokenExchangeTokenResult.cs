/*
 * Carries either a token or an exception, never both when built through Success or Fail, which
 * reject null arguments. The nullability attributes let callers read Value after checking
 * Succeeded, or Error after checking Failed, without null warnings. The implicit conversions let
 * methods returning this type simply return a token or an exception, as the management service
 * does.
 */
using System.Diagnostics.CodeAnalysis;

namespace Privifen.Identity.Communication.Authentication.TokenExchange.Models;

public class TokenExchangeTokenResult
{
    [MemberNotNullWhen(true, nameof(Value))]
    [MemberNotNullWhen(false, nameof(Error))]
    public bool Succeeded { get; init; }

    [MemberNotNullWhen(false, nameof(Value))]
    [MemberNotNullWhen(true, nameof(Error))]
    public bool Failed => !Succeeded;

    public TokenExchangeToken? Value { get; init; }

    public Exception? Error { get; init; }

    public static TokenExchangeTokenResult Success(TokenExchangeToken value)
    {
        ArgumentNullException.ThrowIfNull(value);

        return new TokenExchangeTokenResult
        {
            Value = value,
            Error = null,
            Succeeded = true
        };
    }

    public static TokenExchangeTokenResult Fail(Exception error)
    {
        ArgumentNullException.ThrowIfNull(error);

        return new TokenExchangeTokenResult
        {
            Value = null,
            Error = error,
            Succeeded = false
        };
    }

    public static implicit operator TokenExchangeTokenResult(TokenExchangeToken value) => Success(value);

    public static implicit operator TokenExchangeTokenResult(Exception error) => Fail(error);
}
