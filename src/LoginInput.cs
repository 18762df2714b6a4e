/*
 * Restricts typing to ASCII letters, digits, underscore, dot and hyphen. The validator returns
 * '\0' to reject every other character.
 */
using UnityEngine;

public class LoginInput : UIInput
{
	private void Start()
	{
		this.onValidate += delegate(string text, int pos, char ch)
		{
			if (ch >= 'A' && ch <= 'Z')
			{
				return ch;
			}
			if (ch >= 'a' && ch <= 'z')
			{
				return ch;
			}
			if (ch >= '0' && ch <= '9')
			{
				return ch;
			}
			if (ch == '_')
			{
				return ch;
			}
			if (ch == '.')
			{
				return ch;
			}
			if (ch == '-')
			{
				return ch;
			}
			return '\0';
		};
	}
}
