/*
 * Two exception types: one with an optional message, and one that wraps an inner exception
 * together with a message.
 */
using System;


public class AppException : Exception
{
    public AppException()
    {
    }

    public AppException(string message)
        : base(message)
    {
    }
}

public class AppInnerException : Exception
{
    public AppInnerException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
