/*
 * Small result types that pass success or failure as values. Result carries either a value or an
 * error, SuccessResult only an optional value, and FailResult only an optional error. Failed
 * always mirrors Succeeded, and the attributes tie the non-null members to those flags for the
 * compiler.
 */
using System.Diagnostics.CodeAnalysis;

namespace Privifen.Identity.Communication.Internal;

internal class Result<TResult, TError>
{
    [MemberNotNullWhen(true, nameof(Value))]
    [MemberNotNullWhen(false, nameof(Error))]
    public bool Succeeded { get; init; }

    [MemberNotNullWhen(false, nameof(Value))]
    [MemberNotNullWhen(true, nameof(Error))]
    public bool Failed => !Succeeded;

    public TResult? Value { get; init; }
    public TError? Error { get; init; }

    /// <summary>
    /// Unlike ApplicationRegistrationResult, there is no null check here, so the facade filters out
    /// blank secrets before converting.
    /// </summary>
    public static Result<TResult, TError> Success(TResult value) => new()
    {
        Value = value,
        Error = default,
        Succeeded = true
    };

    public static Result<TResult, TError> Fail(TError error) => new()
    {
        Value = default,
        Error = error,
        Succeeded = false
    };

    /// <summary>
    /// With Result&lt;string, Exception&gt;, a string becomes Success and any Exception subtype
    /// becomes Fail. If TResult and TError were the same type, an implicit conversion would be
    /// ambiguous.
    /// </summary>
    public static implicit operator Result<TResult, TError>(TResult value) => Success(value);
    public static implicit operator Result<TResult, TError>(TError error) => Fail(error);
}

internal class SuccessResult<TResult>
{
    [MemberNotNullWhen(true, nameof(Value))]
    public bool Succeeded { get; init; }

    [MemberNotNullWhen(false, nameof(Value))]
    public bool Failed => !Succeeded;

    public TResult? Value { get; init; }

    public static SuccessResult<TResult> Success(TResult value) => new()
    {
        Value = value,
        Succeeded = true
    };

    public static SuccessResult<TResult> Fail() => new()
    {
        Value = default,
        Succeeded = false
    };

    /// <summary>
    /// Only success converts implicitly; a failure needs an explicit Fail().
    /// </summary>
    public static implicit operator SuccessResult<TResult>(TResult value) => Success(value);
}

internal class FailResult<TError>
{
    [MemberNotNullWhen(false, nameof(Error))]
    public bool Succeeded { get; init; }

    [MemberNotNullWhen(true, nameof(Error))]
    public bool Failed => !Succeeded;

    public TError? Error { get; init; }

    public static FailResult<TError> Success() => new()
    {
        Error = default,
        Succeeded = true
    };

    public static FailResult<TError> Fail(TError error) => new()
    {
        Error = error,
        Succeeded = false
    };

    /// <summary>
    /// Only the error converts implicitly; a success needs an explicit Success().
    /// </summary>
    public static implicit operator FailResult<TError>(TError error) => Fail(error);
}
