/*
 * Positions a small guitar diagram and its finger markers for the active library chord. OnEnable
 * caches the scale and the camera half-width, subscribes to library- and active-chord changes and
 * refreshes once. Each refresh slides the whole object along x to the chord's first fret, then
 * places or hides one finger marker per string using the GuitarModel fret positions.
 */
using UnityEngine;

namespace Torvotor.Guitar
{
    public class ChordsModeSmallGuitar : MonoBehaviour
    {
		/// <summary>
		/// Upper bound for the fret the diagram can slide to; MoveToFret clamps requests to 0..16.
		/// </summary>
		private const int MaxFretIndexToMove = 16;
		
        private Vector3 currentPosition;

        /// <summary>
        /// Vertical slot per string, with index 0 highest. CalculateFingerPosition doubles it,
        /// giving 2 down to -2.
        /// </summary>
        private float[] startYPositions = new float[]{1f, 0.6f, 0.2f, -0.2f, -0.6f, -1f};

		private Transform transform;
		private GuitarModel guitarModel;

		private float targetX;
		private float cameraHalfWidth;
		private float scaleFactor;

		private FingerPosition[] fingers;

		private ChordsManager chordsManager;

		/// <summary>
		/// Reused for each finger. Vector2 is a struct, so each return hands out a copy.
		/// </summary>
		private Vector2 fingerPosition = new Vector2();

        void Awake()
        {
			chordsManager = GameManager.Instance.ChordsManager ;
            transform = GetComponent<Transform>();
			guitarModel = FindObjectOfType<GuitarModel> ();
			
			currentPosition = transform.position;
		    transform.position = currentPosition;
			
			fingers = transform.Find ("Fingers").GetComponentsInChildren<FingerPosition>();
        }
		
		public void OnEnable()
		{
			// Read on every enable, so scale or camera aspect changes are picked up before
			// positioning.
			scaleFactor = transform.localScale.x;
			cameraHalfWidth = Camera.main.orthographicSize * Camera.main.aspect;
            
			ChordsManager.OnLibaryChordChange += RefreshFingersPositions;
			ChordsManager.OnActiveChordChange += RefreshFingersPositions;
			RefreshFingersPositions();
		}
		
		public void OnDisable()
		{
			ChordsManager.OnLibaryChordChange -= RefreshFingersPositions;
			ChordsManager.OnActiveChordChange -= RefreshFingersPositions;
		}
		
		private void RefreshFingersPositions()
		{
			Chord activeLibaryChord = chordsManager.ActiveLibaryChord ;
			
			if (activeLibaryChord != null)
			{
				MoveToFret(activeLibaryChord.FirstFretIndex);
				
				for (int i = 0; i < activeLibaryChord.FretPositions.Length; i++) 
				{
					// Only fretted strings (above 0) get a marker; open (0) and muted (negative)
					// strings hide theirs. Finger index equals string index, and positions are
					// read in chord order, not reversed as in ChordsModeController.
					if (activeLibaryChord.FretPositions[i] > 0)
					{
						fingers[i].SetUp(i, CalculateFingerPosition(i, activeLibaryChord.FretPositions[i]));
					}
					else
					{
						fingers[i].Hide();
					}
				}
			}
		}
		
		private void MoveToFret(int index)
		{
			index = Mathf.Clamp(index, 0, MaxFretIndexToMove);
			
			targetX = GetTransformPositionX(index);
			currentPosition = transform.position;
			
			currentPosition.x = targetX;
			transform.position = currentPosition;
		}
		
		/// <summary>
		/// Frets 0 and 1 align to the nut with an extra -0.25, frets 2 to 4 to
		/// FretsScreenPositionsX[fret-2] with -0.15, and higher frets without an offset. Example:
		/// fret 6 uses entry 4, giving x = -entry*scale - cameraHalfWidth.
		/// </summary>
		private float GetTransformPositionX(int fretIndex)
		{
			fretIndex -= 2;
			if (fretIndex < 0)
			{
				return (-guitarModel.nutPositionX) * scaleFactor - cameraHalfWidth - 0.25f;
			}
			else if (fretIndex < 3)
			{
				return (-guitarModel.FretsScreenPositionsX[fretIndex]) * scaleFactor - cameraHalfWidth - 0.15f;
			}
			else
			{
				return (-guitarModel.FretsScreenPositionsX[fretIndex]) * scaleFactor - cameraHalfWidth;
			}
		}
		
		private Vector2 CalculateFingerPosition(int stringIndex, int fretIndex)
		{
			fingerPosition.y = startYPositions[stringIndex] * 2;
			
			
			// Fret n above 1 sits midway between entries n-2 and n-1, so fret 3 sits between
			// entries 1 and 2. Fret 1 sits half the first fret's length past the nut.
			if (fretIndex > 1)
			{
				fingerPosition.x = (guitarModel.FretsScreenPositionsX[fretIndex - 2] + guitarModel.FretsScreenPositionsX[fretIndex - 1])/ 2;
			}
			else
			{
				fingerPosition.x = (guitarModel.nutPositionX + guitarModel.firstFretLength / 2);
			}
			
			return fingerPosition;
		}
    }
}
