using System.Text;

/// <summary>
/// A reusable string builder: Clear and Append reuse one buffer, and string_base gives the built
/// string. The string is only rebuilt after the content changed, so reading it repeatedly (e.g. as
/// a PlayerPrefs key) costs nothing, and the same content always gives an equal string.
/// </summary>
public class cSpeedString
{
	private StringBuilder	m_StringBuilder;
	private string			m_szString = string.Empty;
	private bool			m_bDirty = false;

	public cSpeedString( int nCapacity )
	{
		m_StringBuilder = new StringBuilder( nCapacity );
	}

	/// <summary>
	/// The current content as a string.
	/// </summary>
	public string string_base
	{
		get
		{
			if( m_bDirty )
			{
				m_szString = m_StringBuilder.ToString();
				m_bDirty = false;
			}
			return m_szString;
		}
	}

	public void Clear()
	{
		if( m_StringBuilder.Length == 0 )
			return;

		m_StringBuilder.Length = 0;
		m_bDirty = true;
	}

	public void Append( string szValue )
	{
		if( string.IsNullOrEmpty( szValue ) )
			return;

		m_StringBuilder.Append( szValue );
		m_bDirty = true;
	}
}
