using System;

/**
 * @class AlgorithmException
 * @brief アルゴリズム内での例外
 */
public class AlgorithmException : Exception
{
    /// <summary>
    /// Carries no message; only the type identifies the failure.
    /// </summary>
    public AlgorithmException() : base() { }
}
