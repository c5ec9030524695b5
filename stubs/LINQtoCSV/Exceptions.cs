// Replacement for LINQtoCSV's exceptions (LINQtoCSV is served by no registry): the row errors
// carry "LineNbr", "FieldName" and "FieldValue" in Data, and AggregatedException carries them all.
using System;
using System.Collections.Generic;

namespace LINQtoCSV
{
    /// <summary>
    /// An error in the file that is not a missing or badly formatted value, e.g. a field or header
    /// that maps to no column.
    /// </summary>
    public class LINQtoCSVException : Exception
    {
        public LINQtoCSVException(string message)
            : base(message)
        {
        }

        public LINQtoCSVException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class MissingRequiredFieldException : LINQtoCSVException
    {
        public MissingRequiredFieldException(string fileName, int lineNbr, string fieldName)
            : base(string.Format("In line {0}, no value was given for the required field \"{1}\" in file \"{2}\".", lineNbr, fieldName, fileName))
        {
            Data["FileName"] = fileName;
            Data["LineNbr"] = lineNbr;
            Data["FieldName"] = fieldName;
        }
    }

    public class WrongDataFormatException : LINQtoCSVException
    {
        public WrongDataFormatException(string fileName, int lineNbr, string fieldName, string fieldValue, Type fieldType, Exception innerException)
            : base(string.Format("In line {0}, the value \"{1}\" of field \"{2}\" in file \"{3}\" cannot be read as {4}.", lineNbr, fieldValue, fieldName, fileName, fieldType.Name), innerException)
        {
            Data["FileName"] = fileName;
            Data["LineNbr"] = lineNbr;
            Data["FieldName"] = fieldName;
            Data["FieldValue"] = fieldValue;
        }
    }

    /// <summary>
    /// Thrown once reading has collected MaximumNbrExceptions row errors, or at the end of a file
    /// that had fewer.
    /// </summary>
    public class AggregatedException : Exception
    {
        public List<Exception> m_InnerExceptionsList;

        public AggregatedException(string typeName, string fileName, int maximumNbrExceptions)
            : base(string.Format("There were 1 or more exceptions while reading data of type \"{0}\" from file \"{1}\" (at most {2} are collected).", typeName, fileName, maximumNbrExceptions))
        {
            m_InnerExceptionsList = new List<Exception>();
            Data["TypeName"] = typeName;
            Data["FileName"] = fileName;
            Data["MaximumNbrExceptions"] = maximumNbrExceptions;
        }

        public void AddException(Exception exception)
        {
            m_InnerExceptionsList.Add(exception);
        }
    }
}
