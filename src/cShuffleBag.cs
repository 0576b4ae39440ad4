using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weighted bag drawn without replacement: every entry added (an item added with a count of n
/// is n entries) is drawn once, in random order, before the bag refills itself with all of its
/// entries again. So a voice line never comes twice in one pass, and a bag of {1,2,1,2,1,2}
/// gives three of each in every six draws.
/// </summary>
public class cShuffleBag<T>
{
	// Entries [0, m_nRemaining) are still to be drawn in this pass; the rest have been drawn.
	private List<T>	m_Items = new List<T>();
	private int		m_nRemaining = 0;

	/// <summary>
	/// Adds one entry. It can be drawn in the current pass.
	/// </summary>
	public void Add( T item )
	{
		m_Items.Add( item );

		// Move the new entry into the undrawn part of the bag.
		int nLast = m_Items.Count - 1;
		m_Items[ nLast ] = m_Items[ m_nRemaining ];
		m_Items[ m_nRemaining ] = item;
		++m_nRemaining;
	}

	/// <summary>
	/// Adds the item nWeighting times; a weighting of 0 or less adds nothing.
	/// </summary>
	public void Add( T item, int nWeighting )
	{
		for( int i = 0; i < nWeighting; ++i )
		{
			Add( item );
		}
	}

	/// <summary>
	/// Draws a random entry that has not been drawn in this pass. When every entry has been drawn
	/// the bag refills first. An empty bag gives default(T).
	/// </summary>
	public T GetNext()
	{
		if( m_Items.Count == 0 )
			return default( T );

		if( m_nRemaining <= 0 )
			m_nRemaining = m_Items.Count;

		int nPick = Random.Range( 0, m_nRemaining );
		T item = m_Items[ nPick ];

		// Swap the drawn entry to the end of the undrawn part, then shrink that part.
		--m_nRemaining;
		m_Items[ nPick ] = m_Items[ m_nRemaining ];
		m_Items[ m_nRemaining ] = item;

		return item;
	}

	/// <summary>
	/// Empties the bag.
	/// </summary>
	public void Clear()
	{
		m_Items.Clear();
		m_nRemaining = 0;
	}

	/// <summary>
	/// The number of entries the bag holds, drawn or not (an item added with a count of n counts n).
	/// </summary>
	public int GetNumberOfElements()
	{
		return m_Items.Count;
	}
}
