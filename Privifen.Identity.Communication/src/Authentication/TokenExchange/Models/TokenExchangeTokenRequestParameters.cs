namespace Privifen.Identity.Communication.Authentication.TokenExchange.Models;

/// <summary>
/// A class, not a record, so two instances with equal values are not equal under Equals. Scope and
/// Resource from here are sent again on refresh, and a blank Resource is left out of the refresh
/// request. The refreshed token keeps this same instance.
/// </summary>
public class TokenExchangeTokenRequestParameters(
    string subject,
    string clientId,
    string subjectToken,
    string subjectActor,
    string scope,
    string resource,
    TokenExchangeTokenTypeIdentifier requestedTokenType)
{
    /// <summary>
    /// The logical subject of the token that is being requested
    /// If you are using the subject_token parameter and your exchange partner issues tokens for a logical subject that
    /// is aligned with the subject claim of the subject token (e.g. RP to STS scenario), then there is no need to send
    /// this parameter.
    /// </summary>
    public string Subject { get; } = subject;

    /// <summary>
    /// Identifies the calling client. This parameter is required if the OAuth subject token is a JWT that doesn't have
    /// a client ID claim.
    /// </summary>
    public string ClientId { get; } = clientId;

    /// <summary>
    /// The token that contains the security context.
    /// </summary>
    public string SubjectToken { get; } = subjectToken;

    /// <summary>
    /// Leverages the actor_token parameter to encode and inject an XML delegation token.
    /// </summary>
    public string SubjectActor { get; } = subjectActor;

    /// <summary>
    /// If specific scopes are requested
    /// </summary>
    public string Scope { get; } = scope;

    /// <summary>
    /// Identifies the web resource for which the application is requesting a token.
    /// </summary>
    public string Resource { get; } = resource;

    /// <summary>
    /// String identifier representing the type of token that the client would like to receive.
    /// </summary>
    public TokenExchangeTokenTypeIdentifier RequestedTokenType { get; } = requestedTokenType;
}
