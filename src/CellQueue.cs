/*
 * Holds serializable road-building state: pending creation items, a list of cells that init fills,
 * and status counters and flags.
 */
using System.Collections.Generic;

[System.Serializable]
public class CellQueue
{
	// header

	public	List<RoadCreationQueueItem> _creationQueue = new List<RoadCreationQueueItem>();
	public	List<RoadCell>				_roadCells;
	public	RoadCell					_lastCreatedCell;
	public	RoadThemeSubSet				_currentSubset;

	// status

	public	int							_createdCellsSinceLastCorner;
	public bool							isFirstCell;
	public bool							isLeftLastL;
	public int							sameLCount;
	public float						currentMeter;

	// ----- methods -----

	public void
	init( int size )
	{
		// This replaces any earlier list, leaving exactly size fresh cells; a size of zero leaves
		// it empty, and a negative size throws.
		_roadCells = new List<RoadCell>( size );
		for ( int index = 0; index < size; index++ )
		{
			_roadCells.Add( new RoadCell() );
		}
	}
}
