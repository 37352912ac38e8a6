/*
 * Collects several exceptions in one, under a fixed message that points to InnerExceptions. More
 * can be added after construction, and callers read them through a read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace U3D
{
    public class AggregateException : Exception
    {
        private List<Exception> m_innerExceptions;

        /// <summary>
        /// Creates an exception.
        /// </summary>
        /// <param name="es">Exceptions</param>
        public AggregateException(params Exception[] es)
            : base("Target invocation caused an exception, check InnerExceptions")
        {
            // Calling with no arguments gives an empty list; passing a null array throws
            // ArgumentNullException from the List constructor.
            m_innerExceptions = new List<Exception>(es);
        }

        /// <summary>
        /// Inner Exceptions
        /// </summary>
        public ReadOnlyCollection<Exception> InnerExceptions
        {
            get
            {
                // Each call returns a new wrapper over the live list, so it reflects later
                // AddException calls.
                return new ReadOnlyCollection<Exception>(m_innerExceptions);
            }
        }

        public void AddException(Exception e)
        {
            m_innerExceptions.Add(e);
        }

        public override string ToString()
        {
            // With exactly one inner exception its own text is returned; for zero or several, the
            // collection's ToString fills the placeholder.
            if(InnerExceptions.Count == 1)
            {
                return InnerExceptions[0].ToString();
            }
            return string.Format("[AggregateException: InnerExceptions={0}]", InnerExceptions);
        }
    }
}
