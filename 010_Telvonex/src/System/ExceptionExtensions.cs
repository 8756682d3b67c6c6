using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.System.Exceptions;

namespace System
{
	/// <summary>
	/// Provides extensions methods to System.Exception.
	/// </summary>
	public static class ExceptionExtensions
	{
		/// <summary>
		/// A read-only list of all types that should always be treated as a fatal exception.
		/// </summary>
		private static readonly IReadOnlyList<Type> FatalTypes = new[]
		{
			typeof(AccessViolationException),
			typeof(System.Reflection.AmbiguousMatchException),
			typeof(AppDomainUnloadedException),
			typeof(ArgumentException),
			typeof(ArithmeticException),
			typeof(ArrayTypeMismatchException),
			typeof(BadImageFormatException),
			typeof(CannotUnloadAppDomainException),
			typeof(ContextMarshalException),
			typeof(DataMisalignedException),
			typeof(IndexOutOfRangeException),
			typeof(InsufficientExecutionStackException),
			typeof(InvalidCastException),
			typeof(System.Runtime.InteropServices.InvalidComObjectException),
			typeof(System.Runtime.InteropServices.InvalidOleVariantTypeException),
			typeof(InvalidOperationException),
			typeof(InvalidProgramException),
			typeof(System.Collections.Generic.KeyNotFoundException),
			typeof(System.Runtime.InteropServices.MarshalDirectiveException),
			typeof(MemberAccessException),
			typeof(MulticastNotSupportedException),
			typeof(NotImplementedException),
			typeof(NotSupportedException),
			typeof(NullReferenceException),
			typeof(OutOfMemoryException),
			typeof(RankException),
			typeof(System.Runtime.InteropServices.SafeArrayRankMismatchException),
			typeof(System.Runtime.InteropServices.SafeArrayTypeMismatchException),
			typeof(StackOverflowException),
			typeof(System.Threading.ThreadAbortException),
			typeof(TypeInitializationException),

			// Due to some components not being able to reference Telvonex.Core, but users still wanting to handle these as Fatal exceptions
			typeof(Telvonex.Core.Contracts.AssertException),
			typeof(Telvonex.Core.Contracts.ParameterException)
		};


		/// <summary>
		/// A read-only list of all type names that should always be treated as a fatal exception.
		/// </summary>
		private static readonly IReadOnlyList<string> FatalTypesByName = new[]
		{
			// For component that shouldn't reference Telvonex.Core
			"Moq.MockException",
			"NUnit.Framework.AssertionException",

			"Autofac.Core.DependencyResolutionException"
		};

		/// <summary>
		/// A read-only list of all types that should never be treated as a fatal exception, but instead just a fault.
		/// </summary>
		private static readonly IReadOnlyList<Type> FalseFatalTypes = new[]
		{
			typeof(System.Net.WebException)
		};

		/// <summary>
		/// Event raised when an exception deemed to be fatal was encountered.
		/// </summary>
		public static event EventHandler<FatalExceptionEventArgs> FatalExceptionDetected;

		/// <summary>
		/// States whether an exception is not fatal
		/// </summary>
		public static bool IsNotFatal(this Exception exception) => !exception.IsFatal();

		/// <summary>
		/// Rethrows an exception
		/// </summary>
		public static void Rethrow(this Exception source) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(source).Throw();

		/// <summary>
		/// States whether an exception is fatal
		/// </summary>
		public static bool IsFatal(this Exception exception)
		{
			// Get actual exception from AggregateException
			Exception actualException = (exception is AggregateException ae) ? ae.InnerException : exception;

			// Only the first inner exception of an AggregateException is classified, so a fatal
			// exception in a later slot is not detected; a null inner exception would reach the
			// type checks as null.
			bool fatal = false;

			// Check whether the exception is an exception that should be specially treated, but in any way is not a fatal exception
			if (!IsFalseFatalType(actualException))
				fatal = IsFatalType(actualException);

			// The notice is raised only when Source is set, so a fatal exception that was
			// constructed but never thrown still returns true without notifying listeners.
			if (fatal && exception.Source != null)
				FatalExceptionDetected?.Invoke(typeof(ExceptionExtensions), new FatalExceptionEventArgs(exception));

			// FalseFatalTypes wins over FatalTypes, so a WebException is never fatal even if it
			// also matched a fatal type.
			return fatal;
		}

		/// <summary>
		/// Checks whether an exception is of a type marked fatal or of a name marked fatal
		/// </summary>
		private static bool IsFatalType(Exception exception) => AnyMatch(exception, FatalTypes) || AnyMatch(exception, FatalTypesByName);

		/// <summary>
		/// Checks whether an exception is one of the types in a type enumerable
		/// </summary>
		private static bool AnyMatch(Exception exception, IEnumerable<Type> typesToCompare) => typesToCompare.Any(type => type.IsInstanceOfType(exception));

		/// <summary>
		/// Checks whether an exception is one of the types in a type enumerable
		/// </summary>
		private static bool AnyMatch(Exception exception, IEnumerable<string> typeNamesToCompare)
		{
			// The name match is exact on the full runtime type name, so subclasses of the named
			// types are not matched, unlike the Type list, which matches derived types too.
			string type = exception.GetType().FullName;

			// Ordinal comparison keeps the match case-sensitive and culture-independent.
			return typeNamesToCompare.Any(typeName => typeName.Equals(type, StringComparison.Ordinal));
		}

		/// <summary>
		/// Checks whether an exception is of a type marked as can ultimately be non-fatal
		/// </summary>
		private static bool IsFalseFatalType(Exception exception) => AnyMatch(exception, FalseFatalTypes);
	}
}
