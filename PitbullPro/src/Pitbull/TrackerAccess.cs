using System;

namespace Pitbull
{
	/// <summary>
	/// One login and password pair of the access list. Two pairs are equal when both parts are
	/// equal (ordinal), so the pair can key a dictionary; a missing part counts as "".
	/// </summary>
	public class TrackerAccess : IEquatable<TrackerAccess>
	{
		public string Login { get; private set; }
		public string Password { get; private set; }

		public TrackerAccess(string login, string password)
		{
			Login = login ?? "";
			Password = password ?? "";
		}

		public bool Equals(TrackerAccess other)
		{
			if (ReferenceEquals(other, null)) { return false; }
			return string.Equals(Login, other.Login, StringComparison.Ordinal) && string.Equals(Password, other.Password, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TrackerAccess);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (StringComparer.Ordinal.GetHashCode(Login) * 397) ^ StringComparer.Ordinal.GetHashCode(Password);
			}
		}
	}
}
