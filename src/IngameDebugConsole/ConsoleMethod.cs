/*
 * An attribute that a method may carry several times, and that is not inherited, tags the method
 * with a command string and a description. ConsoleMethodInfo pairs a reflected method with its
 * parameter types, target and signature text.
 */
using System;
using System.Reflection;

namespace IngameDebugConsole
{
	[AttributeUsage( AttributeTargets.Method, Inherited = false, AllowMultiple = true )]
	public class ConsoleMethodAttribute : Attribute
	{
		private string m_command;
		public string Command { get { return m_command; } }

		private string m_description;
		public string Description { get { return m_description; } }

		public ConsoleMethodAttribute( string command, string description )
		{
			m_command = command;
			m_description = description;
		}
	}

	public class ConsoleMethodInfo
	{
		public readonly MethodInfo method;
		public readonly Type[] parameterTypes;
		public readonly object instance;
		public readonly string signature;

		public ConsoleMethodInfo( MethodInfo method, Type[] parameterTypes, object instance, string signature )
		{
			this.method = method;
			this.parameterTypes = parameterTypes;
			this.instance = instance;
			this.signature = signature;
		}

		public bool IsValid()
		{
			if( !method.IsStatic )
			{
				// Equals(null) also treats as missing any target whose Equals override reports
				// equality with null.
				if( instance == null || instance.Equals( null ) )
					return false;
			}

			return true;
		}
	}
}
