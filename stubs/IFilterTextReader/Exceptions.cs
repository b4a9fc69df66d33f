/*
 * Stand-in for the exceptions of the IFilterTextReader package, thrown by the FilterReader
 * stand-in beside this file.
 */
namespace IFilterTextReader.Exceptions;

public class IFFilterNotFound(string message) : Exception(message);

public class IFFilterTimeout(string message) : Exception(message);

public class IFUnknownFormat(string message, Exception innerException) : Exception(message, innerException);
