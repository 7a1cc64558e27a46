/*
 * Drives a scrollable list of rows from TouchScript press, release and pan gestures, moving
 * listObject along one axis. The gesture handlers pass 2D hits to TouchDown, TouchMove and
 * TouchUp, which drag the list. A pan that leaves the collider calls FingerOutOfList, which starts
 * either a fling (MoveList) or a snap back (Bounce). ListSecondSetupCalculate lays out the rows,
 * puts UIRow markers on the two end rows and derives the scroll limits from their bounds. Each
 * animation is a coroutine that takes one step per frame and then starts a new copy of itself,
 * stored in its field, so StopCoroutine on that field ends the chain; MoveAtRow and Bounce share
 * yVelocity.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Hit;
using System.Collections.Generic;

namespace Torvotor.NorbeNix
{
	/// <summary>
	/// Unity adds the three gesture components if they are missing, which Awake relies on when it
	/// fetches them with GetComponent.
	/// </summary>
	[RequireComponent(typeof(ReleaseGesture), typeof(PressGesture), typeof(SimplePanGesture))]
	public class UIListView : UIBaseListView
	{
		protected Vector3 helperVector = new Vector3(0, 0, 0);

		/// <summary>
		/// Holds the next list position computed by MoveList; it keeps its value between steps.
		/// </summary>
		private Vector3 curPosition = new Vector3();

		/// <summary>
		/// Local position of the first row; SetUpHorizontalList and SetUpVerticalList lay out the
		/// other rows from here.
		/// </summary>
		public float startXLocal;
		public float startYLocal;
		/// <summary>
		/// Gap added between neighbouring rows on top of rowSize; RescaleList scales it with the
		/// rows.
		/// </summary>
		public float rowsDifference = 0;

		/// <summary>
		/// Each of these three fields holds the newest link of a self-restarting coroutine chain,
		/// so stopping the field stops the chain.
		/// </summary>
		private IEnumerator BounceCoroutine;
		private IEnumerator MoveAtRowCorountine;
		private IEnumerator MoveListCoroutine;

		/// <summary>
		/// SmoothDamp velocity shared by MoveAtRow and Bounce, and used for the x axis too in
		/// horizontal lists, so one animation's momentum carries into the next.
		/// </summary>
		private float yVelocity = 0;

		/// <summary>
		/// Only the vertical branch of CalculateLocalBounds reads this flag, so horizontal lists
		/// are never blocked by it.
		/// </summary>
		public bool blockListIfSmallerThanCollider = false;

		/// <summary>
		/// When set, CalculateLocalBounds runs SetupList again, so a vertical list that fits inside
		/// the collider is centred.
		/// </summary>
		public bool setupListOnCenterIfSmallerThanCollider = false;

		private bool smallerThanCollider = false;

		public bool SmallerThanCollider
		{
			get { return smallerThanCollider; }
			set { smallerThanCollider = value; }
		}


		private SimplePanGesture panGesture;

		private PressGesture pressGesture;

		private ReleaseGesture releaseGesture;

		/// <summary>
		/// Only 2D hits are forwarded; a press with no 2D hit does nothing.
		/// </summary>
		private void TapListener(object sender, System.EventArgs e)
		{
			PressGesture gesture = sender as PressGesture;
			ITouchHit hit;
			gesture.GetTargetHitResult(out hit);

			var hit2d = hit as ITouchHit2D;
			if (hit2d != null)
				TouchDown(hit2d);
		}

		private void TapUpListener(object sender, System.EventArgs e)
		{
			ReleaseGesture gesture = sender as ReleaseGesture;

			ITouchHit hit;
			gesture.GetTargetHitResult(out hit);

			var hit2d = hit as ITouchHit2D;
			if (hit2d != null)
				TouchUp(hit2d);
		}

		/// <summary>
		/// Set once the pan has left the list so that FingerOutOfList runs only once per exit; a
		/// new 2D hit clears it.
		/// </summary>
		private bool wasOut;

		private void PanListener(object sender, System.EventArgs e)
		{
			SimplePanGesture gesture = sender as SimplePanGesture;

			ITouchHit hit;
			gesture.GetTargetHitResult(out hit);

			var hit2d = hit as ITouchHit2D;


			if (hit2d != null)
			{
				wasOut = false;
				TouchMove(hit2d);
			}
			else if (wasOut == false)
			{
				FingerOutOfList();
				wasOut = true;
			}
		}

		private GameObject subMenuObject;

		public override void Awake()
		{
			base.Awake();
			panGesture = GetComponent<SimplePanGesture>();
			pressGesture = GetComponent<PressGesture>();
			releaseGesture = GetComponent<ReleaseGesture>();

			// With IgnoreChildren set, touches on child objects do not fire the list's press or
			// release.
			pressGesture.IgnoreChildren = true;

			releaseGesture.IgnoreChildren = true;


		}



		public override void TouchDown(TouchScript.Hit.ITouchHit2D touch)
		{
			if (!ListMovingBlocked)
			{
				// A new touch cancels any running fling, bounce or row move, so the finger takes
				// the list where it is.
				StopListMovingCorountines();
				base.TouchDown(touch);
			}
		}

		public override void TouchMove(TouchScript.Hit.ITouchHit2D touch)
		{
			if (!ListMovingBlocked)
			{
				base.TouchMove(touch);
				StopListMovingCorountines();

				// The list moves only along its scroll axis, by fingerLastPos minus
				// slideStartPosition. Setting slideStartPosition to the current point afterwards
				// makes the next pan event apply only the new movement, not the total since the
				// touch began.
				if (orientationState == ListOrientation.VERTICAL)
				{
					listObject.transform.position = new Vector3(listObject.transform.position.x, listObject.transform.position.y + fingerLastPos.y - slideStartPosition.y, listObject.transform.position.z);
				}
				else
				{
					listObject.transform.position = new Vector3(listObject.transform.position.x + fingerLastPos.x - slideStartPosition.x, listObject.transform.position.y, listObject.transform.position.z);
				}

				slideStartPosition = touch.Point;
			}
		}

		public override void TouchUp(TouchScript.Hit.ITouchHit2D touch)
		{
			if (!ListMovingBlocked)
			{
				base.TouchUp(touch);
			}
		}

		public virtual void StopListMovingCorountines()
		{
			if (MoveListCoroutine != null)
			{
				StopCoroutine(MoveListCoroutine);
			}
			if (BounceCoroutine != null)
			{
				StopCoroutine(BounceCoroutine);
			}
			if (MoveAtRowCorountine != null)
			{
				StopCoroutine(MoveAtRowCorountine);
			}
		}

		/// <summary>
		/// Scrolls by rowsCount whole rows from the current position. Example: rowSize.y 2,
		/// rowsCount 3, position y 1 gives a target of 7. A target inside
		/// [firstRowLocalPositionConst, lastRowLocalPositionConst] is animated to; outside that
		/// range it clamps to the last limit for positive counts and to the first for zero or
		/// negative ones.
		/// </summary>
		public void MoveListAtRows(int rowsCount)
		{
			float targetPos;

			if (orientationState == ListOrientation.VERTICAL)
			{
				targetPos = (rowsCount) * rowSize.y + listObject.transform.position.y;
			}
			else
			{
				targetPos = (rowsCount) * rowSize.x + listObject.transform.position.x;
			}

			if (targetPos <= lastRowLocalPositionConst && targetPos >= firstRowLocalPositionConst)
			{
				if (MoveAtRowCorountine != null)
				{
					StopCoroutine(MoveAtRowCorountine);
				}
        
				MoveAtRowCorountine = MoveAtRow(targetPos);
				StartCoroutine(MoveAtRowCorountine);
			}
			else
			{
				if (rowsCount > 0)
				{
					targetPos = lastRowLocalPositionConst;
				}
				else
				{
					targetPos = firstRowLocalPositionConst;
				}
				if (MoveAtRowCorountine != null)
				{
					StopCoroutine(MoveAtRowCorountine);
				}
        
				MoveAtRowCorountine = MoveAtRow(targetPos);
				StartCoroutine(MoveAtRowCorountine);
			}

			 
		}

		/// <summary>
		/// Resets state before a rebuild: every coroutine stops, the size and block flags clear so
		/// CalculateLocalBounds can set them again, and the list returns to local x, y of zero.
		/// </summary>
		public override void ListFirstCalculate()
		{
			base.ListFirstCalculate();
			StopAllCoroutines();
			SmallerThanCollider = false;
			ListMovingBlocked = false;
			GetFriendlyPanGestures();
			listObject.transform.localPosition = new Vector3(0, 0, listObject.transform.localPosition.z);
		}

		/// <summary>
		/// SetupList runs here while SmallerThanCollider is still false from ListFirstCalculate.
		/// The end-row markers and bounds then decide the flag, and CalculateLocalBounds may run
		/// SetupList again to centre the rows. Bounds are computed only when listChildCounts is at
		/// least 1.
		/// </summary>
		public override void ListSecondSetupCalculate()
		{
			base.ListSecondSetupCalculate();
			SetupList();
			AddRowsScript();
			if (listChildCounts >= 1)
			{
				CalculateGlobalBounds();
			}
		}

		private void SetupList()
		{
			if (orientationState == ListOrientation.HORIZONTAL)
			{
				SetUpHorizontalList();
			}
			else
			{
				SetUpVerticalList();
			}
		}

		public override void ListLastCalculate()
		{
			base.ListLastCalculate();
		}

		void StopAllCorountinesExceptSmoothDamp()
		{
			if (BounceCoroutine != null)
			{
				StopCoroutine(BounceCoroutine);
			}
			if (MoveAtRowCorountine != null)
			{
				StopCoroutine(MoveAtRowCorountine);
			}
			if (MoveListCoroutine != null)
			{
				StopCoroutine(MoveListCoroutine);
			}
			if (BounceCoroutine != null)
			{
				StopCoroutine(BounceCoroutine);
			}

		}

		/// <summary>
		/// Places rows left to right from startXLocal, each step rowSize.x plus rowsDifference, and
		/// keeps each row's own z.
		/// </summary>
		public virtual void SetUpHorizontalList()
		{
			float offset = rowSize.x;
			float currX = startXLocal;
			for (int i = 0; i < listChildCounts; i++)
			{
				GameObject curRow = listObject.gameObject.transform.GetChild(i).gameObject;
				curRow.transform.localPosition = new Vector3(currX, startYLocal, curRow.transform.localPosition.z);
				currX += offset + rowsDifference;
			}
		}

		public virtual void SetUpVerticalList()
		{
			float offset = rowSize.y;
			float currY = startYLocal;
			// Centring puts the first row half the span above zero. Example: listHeight 6 and
			// rowSize.y 2 start at 2, giving rows at 2, 0 and -2 when rowsDifference is 0.
			if (setupListOnCenterIfSmallerThanCollider && SmallerThanCollider)
			{
				currY = listHeight / 2 - rowSize.y / 2;
			}
	
			for (int i = 0; i < listChildCounts; i++)
			{
				GameObject curRow = listObject.gameObject.transform.GetChild(i).gameObject;
				curRow.transform.localPosition = new Vector3(startXLocal, currY, curRow.transform.localPosition.z);
				currY -= offset + rowsDifference;
			}
		}

		/// <summary>
		/// Takes one SmoothDamp step per frame towards targetPosition with a 0.05 smoothing time.
		/// It starts a new copy of itself until the gap falls below 0.0001.
		/// </summary>
		IEnumerator MoveAtRow(float targetPosition)
		{
			yield return 0;

			float smoothTime = 0.05f;
			float newPosition;
			float difference;

			if (orientationState == ListOrientation.VERTICAL)
			{
				newPosition = Mathf.SmoothDamp(listObject.transform.position.y, targetPosition, ref yVelocity, smoothTime);
				listObject.transform.position = new Vector3(listObject.transform.position.x, newPosition, listObject.transform.position.z);
				difference = listObject.transform.position.y - targetPosition;
			}
			else
			{
				newPosition = Mathf.SmoothDamp(listObject.transform.position.x, targetPosition, ref yVelocity, smoothTime);
				listObject.transform.position = new Vector3(newPosition, listObject.transform.position.y, listObject.transform.position.z);
				difference = listObject.transform.position.x - targetPosition;
			}
           
			if (Mathf.Abs(difference) >= 0.0001f)
			{
				MoveAtRowCorountine = MoveAtRow(targetPosition);
				StartCoroutine(MoveAtRowCorountine);
			}
		}

		public override void FingerOutOfList()
		{
			base.FingerOutOfList();
	
			// A fling starts only if the list moved and the finger speed is at least 3 in either
			// direction; otherwise the list snaps back if it is past a limit.
			if (listMoved && Mathf.Abs(fingerMoveSpeed) >= 3f)
			{
				if (MoveListCoroutine != null)
				{
					StopCoroutine(MoveListCoroutine);
				}
				MoveListCoroutine = MoveList();
				StartCoroutine(MoveListCoroutine);
			}
			else
			{
				CheckDirectionForBounce();
				
			}

		}

		public void getFirstRowLocalPositionConstAndLastRowLocalPositionConst(out float first, out float last)
		{
			first = firstRowLocalPositionConst;
			last = lastRowLocalPositionConst;
		}

		/// <summary>
		/// percent is out of 100, so 50 halves sizes. Row scales and rowsDifference are multiplied
		/// by their current values, so two calls at 50 leave them at a quarter. The collider size
		/// comes from listColliderWidth and listColliderHeight times the factor.
		/// </summary>
		public void RescaleList(float percent, bool scaleMainCollider)
		{
			var percentFloat = percent / 100;
			if (scaleMainCollider)
			{
				float height = listColliderHeight * percentFloat;
				float width = listColliderWidth * percentFloat;
				// The Vector3 is converted to the collider's Vector2 size, so the z term is
				// dropped.
				GetComponent<BoxCollider2D>().size = new Vector3(width, height, GetComponent<BoxCollider2D>().bounds.size.z);
			}

			rowsDifference = rowsDifference * percentFloat;
			foreach (Transform child in listObject.transform)
			{
				child.transform.localScale = new Vector3(child.transform.localScale.x * percentFloat, child.transform.localScale.y * percentFloat, child.transform.localScale.z * percentFloat);
			}
			RebuildList();
		}

		public override void OnEnable()
		{
			base.OnEnable();
			// The handlers subscribe here and unsubscribe in OnDisable; both rely on the gesture
			// references that Awake cached earlier.
			pressGesture.Pressed += TapListener;
			releaseGesture.Released += TapUpListener;
			panGesture.Panned += PanListener;
		}


		public override void OnDisable()
		{
			base.OnDisable();
			pressGesture.Pressed -= TapListener;
			releaseGesture.Released -= TapUpListener;
			panGesture.Panned -= PanListener;
		}

		/// <summary>
		/// Marks every SimplePanGesture under this object as friendly to the list's pan, so they
		/// can be recognised alongside it.
		/// </summary>
		void GetFriendlyPanGestures()
		{
			foreach (var gesture in GetComponentsInChildren<SimplePanGesture>())
			{
				panGesture.AddFriendlyGesture(gesture);   
			}
		}

		/// <summary>
		/// Replaces the UIRow markers: old ones are destroyed, then the two extreme direct children
		/// get new ones. The sort key is y for vertical lists and -x for horizontal ones, and the
		/// child with the greatest key (top or leftmost) gets firstRowParams. The starting keys of
		/// plus and minus 10000 assume rows lie within that range.
		/// </summary>
		private void AddRowsScript()
		{
			UIRow[] curRows = listObject.GetComponentsInChildren<UIRow>();
			foreach (UIRow curRow in curRows)
			{
				// Destroy is deferred to the end of the frame, but the new markers are assigned to
				// fields directly, so the old ones are never looked up again.
				Destroy(curRow);
			}
			
			GameObject lastUIRow = listObject.transform.GetChild(0).gameObject;
			GameObject firstUIRow = listObject.transform.GetChild(0).gameObject;

			float lastUIRowLocalY = -10000f;
			float firstUIRowLocalY = 10000f;

			Transform[] curRowAll = listObject.GetComponentsInChildren<Transform>();

			foreach (Transform curChild in curRowAll)
			{

				if (curChild.transform.parent == listObject.transform)
				{
					// rows run down a vertical list and right along a horizontal one: -x orders the latter as y orders the former
					float curChildLocalY = orientationState == ListOrientation.HORIZONTAL ? -curChild.transform.localPosition.x : curChild.transform.localPosition.y;
					if (curChildLocalY < firstUIRowLocalY)
					{
						firstUIRow = curChild.gameObject;
						firstUIRowLocalY = curChildLocalY;
					}

					if (curChildLocalY > lastUIRowLocalY)
					{
						lastUIRow = curChild.gameObject;
						lastUIRowLocalY = curChildLocalY;
					}
				}  
			}

			firstRowParams = lastUIRow.gameObject.AddComponent<UIRow>() as UIRow;
			lastRowParams = firstUIRow.gameObject.AddComponent<UIRow>() as UIRow;
		}

		/// <summary>
		/// Takes the outer edge of each end row relative to listObjectCenter: left and right edges
		/// for horizontal lists, top and bottom edges for vertical ones.
		/// </summary>
		private void CalculateGlobalBounds()
		{
			float first = 0f;
			float last = 0f;

			if (orientationState == ListOrientation.HORIZONTAL)
			{
				first = firstRowParams.boundsMin.x - listObjectCenter.x;
				last = lastRowParams.boundsMax.x - listObjectCenter.x;
			}
			else
			{
				first = firstRowParams.boundsMax.y - listObjectCenter.y;
				last = lastRowParams.boundsMin.y - listObjectCenter.y;
			}

			CalculateLocalBounds(first, last);

		}

		/// <summary>
		/// Toggles one submenu. With none open, the row's SubMenuObject/SubMenu child slides down
		/// by its collider height, every row lower on screen shifts down by that height, and the
		/// last limit extends to match. With one open, the call ignores index, closes the stored
		/// submenu under its own row, and reverses each shift.
		/// </summary>
		public void AddSubMenuAtIndex(int index)
		{
			GameObject mainRow = listObject.transform.GetChild(index).gameObject;
			GameObject subMenu = mainRow.transform.FindChild("SubMenuObject/SubMenu").gameObject;

			if (subMenuObject == null)
			{
				subMenu.gameObject.SetActive(true);
				subMenuSize = subMenu.GetComponent<BoxCollider2D>().size;
				subMenu.transform.position = mainRow.transform.position;
				if (subMenuIenumerator != null)
				{
					StopCoroutine(subMenuIenumerator);
				}
					
				subMenuIenumerator = SubMenuSmoothDamp(subMenu, 0.1f, subMenu.transform.localPosition.y - subMenuSize.y, false);
				StartCoroutine(subMenuIenumerator);

				foreach (Transform item in listObject.transform)
				{
					if (item.transform.position.y < mainRow.transform.position.y)
					{
						item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y - subMenuSize.y, item.transform.localPosition.z);
					}
				}

				lastRowLocalPositionConst = lastRowLocalPositionConst + subMenuSize.y;
				subMenuObject = subMenu;
			}
			else
			{
				subMenu = subMenuObject;
				// The submenu sits two levels below its row (SubMenu under SubMenuObject), so its
				// grandparent is the row.
				mainRow = subMenu.transform.parent.parent.gameObject;
				if (subMenuIenumerator != null)
				{
					StopCoroutine(subMenuIenumerator);
				}
					
				subMenuIenumerator = SubMenuSmoothDamp(subMenu, 0.1f, subMenu.transform.localPosition.y + subMenuSize.y, true);
				StartCoroutine(subMenuIenumerator);

				foreach (Transform item in listObject.transform)
				{
					if (item.transform.position.y < mainRow.transform.position.y)
					{
						item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + subMenuSize.y, item.transform.localPosition.z);
					}
				}
				
				lastRowLocalPositionConst = lastRowLocalPositionConst - subMenuSize.y;
				subMenuObject = null;
				
			}
		}

		private IEnumerator subMenuIenumerator;

		private float yVelocitySubMenu = 0;

		/// <summary>
		/// Size of the open submenu, kept so that closing undoes exactly the offset that opening
		/// applied.
		/// </summary>
		private Vector2 subMenuSize = new Vector2();

		/// <summary>
		/// Blocking stops the bounce and the fling but leaves a running MoveAtRow chain alone.
		/// </summary>
		public override void BlockListMoving(TouchScript.Hit.ITouchHit2D touch)
		{
			base.BlockListMoving(touch);
			if (BounceCoroutine != null)
			{
				StopCoroutine(BounceCoroutine);
			}
			if (MoveListCoroutine != null)
			{
				StopCoroutine(MoveListCoroutine);
			}
		}
	
		public override void UnblockListMoving(TouchScript.Hit.ITouchHit2D touch, bool onTouch = true)
		{
			
			base.UnblockListMoving(touch, onTouch);
			if (BounceCoroutine != null)
			{
				StopCoroutine(BounceCoroutine);
			}
		}

		/// <summary>
		/// Any previous bounce is stopped first. Vertically, the list bounces to the first limit
		/// when firstRowTopOrLeftBounds is at or below the centre, or else to the last limit when
		/// lastRowBotOrRightBounds is at or above it. Horizontal lists use the mirrored comparisons
		/// on x. If neither test holds, no bounce starts.
		/// </summary>
		public virtual void CheckDirectionForBounce()
		{
			if (BounceCoroutine != null)
			{
				StopCoroutine(BounceCoroutine);
			}

			if (orientationState == ListOrientation.VERTICAL)
			{
				if (firstRowTopOrLeftBounds <= listObjectCenter.y)
				{
					BounceCoroutine = Bounce("upLeft");
					StartCoroutine(BounceCoroutine);
				}
				else if (lastRowBotOrRightBounds >= listObjectCenter.y)
				{
					BounceCoroutine = Bounce("downRight");
					StartCoroutine(BounceCoroutine);
				}
			}
			else
			{
				if (firstRowTopOrLeftBounds >= listObjectCenter.x)
				{
					BounceCoroutine = Bounce("upLeft");
					StartCoroutine(BounceCoroutine);
				}
				else if (lastRowBotOrRightBounds <= listObjectCenter.x)
				{
					BounceCoroutine = Bounce("downRight");
					StartCoroutine(BounceCoroutine);
				}
			}

		}



		/// <summary>
		/// listHeight is the row span on either axis. A span that fits in the collider pins both
		/// limits to the centre. Otherwise the limits line the end rows up with the collider edges.
		/// Vertical example: centre 0, collider height 10, first 20, last -30 gives a span of 50, a
		/// first limit of 5 - 20 = -15 and a last limit of -5 + 30 = 25.
		/// </summary>
		private void CalculateLocalBounds(float firstRow, float lastRow)
		{
			listHeight = Mathf.Abs(firstRow - lastRow);

			if (orientationState == ListOrientation.HORIZONTAL)
			{
				if (listHeight <= listColliderWidth)
				{
					firstRowLocalPositionConst = listObjectCenter.x;
					lastRowLocalPositionConst = listObjectCenter.x;
				}
				else
				{
					firstRowLocalPositionConst = (listObjectCenter.x - listColliderWidth / 2) - firstRow;
					lastRowLocalPositionConst = (listObjectCenter.x + listColliderWidth / 2) - lastRow;
				}
			}
			else
			{
				if (listHeight <= listColliderHeight)
				{
					firstRowLocalPositionConst = listObjectCenter.y;
					lastRowLocalPositionConst = listObjectCenter.y;
					SmallerThanCollider = true;
					if (blockListIfSmallerThanCollider)
					{
						ListMovingBlocked = true;
					}
				}
				else
				{
					firstRowLocalPositionConst = (listObjectCenter.y + listColliderHeight / 2) - firstRow;
					lastRowLocalPositionConst = (listObjectCenter.y - listColliderHeight / 2) - lastRow;
					SmallerThanCollider = false;
				}
			}
			
			if (setupListOnCenterIfSmallerThanCollider)
			{
				SetupList();
			}
		}

		/// <summary>
		/// Takes one SmoothDamp step per frame with a 0.1 smoothing time towards the first limit
		/// for "upLeft" and the last limit for any other string. It starts a new copy of itself
		/// until within 0.0001.
		/// </summary>
		public virtual IEnumerator Bounce(string direction)
		{
			yield return 0;

			float smoothTime = 0.1f;

			float targetPosition = firstRowLocalPositionConst;
			
			float newPosition;
			float difference;

	

			if (orientationState == ListOrientation.VERTICAL)
			{
				if (direction.Equals("upLeft"))
				{
					targetPosition = firstRowLocalPositionConst;
				}
				else
				{
					targetPosition = lastRowLocalPositionConst;
				}

				newPosition = Mathf.SmoothDamp(listObject.transform.position.y, targetPosition, ref yVelocity, smoothTime);
				listObject.transform.position = new Vector3(listObject.transform.position.x, newPosition, listObject.transform.position.z);
				difference = listObject.transform.position.y - targetPosition;
			}
			else
			{
				if (direction.Equals("upLeft"))
				{
					targetPosition = firstRowLocalPositionConst;
				}
				else
				{
					targetPosition = lastRowLocalPositionConst;
				}

				newPosition = Mathf.SmoothDamp(listObject.transform.position.x, targetPosition, ref yVelocity, smoothTime);
				listObject.transform.position = new Vector3(newPosition, listObject.transform.position.y, listObject.transform.position.z);
				difference = listObject.transform.position.x - targetPosition;
			}

			if (Mathf.Abs(difference) >= 0.0001f)
			{
				BounceCoroutine = Bounce(direction);
				StartCoroutine(BounceCoroutine);
			}
		}

		/// <summary>
		/// Each frame moves the list by fingerMoveSpeed times 0.01, so a speed of 200 moves it 2
		/// units. Inside the limits the speed decays by 0.96 per frame, so 200 becomes 192. Past
		/// them it is multiplied by speedMultiplier, which halves every frame. Once the speed is 3
		/// or less, CheckDirectionForBounce takes over; a fling started at exactly 3 goes straight
		/// there.
		/// </summary>
		public virtual IEnumerator MoveList()
		{
			if (Mathf.Abs(fingerMoveSpeed) > 3f)
			{
				yield return 0;
				float distance = fingerMoveSpeed * 0.01f;
				if (distance != 0)
				{
					if (orientationState == ListOrientation.VERTICAL)
					{
						curPosition.x = listObject.transform.position.x;
						curPosition.y = (listObject.transform.position.y) - distance;
						curPosition.z = listObject.transform.position.z;
					}
					else
					{
						curPosition.x = (listObject.transform.position.x) - distance;
						curPosition.y = listObject.transform.position.y;
						curPosition.z = listObject.transform.position.z;
					}

				}

				listObject.transform.position = curPosition;

				if (orientationState == ListOrientation.VERTICAL)
				{
					if (lastRowBotOrRightBounds < listObjectCenter.y && firstRowTopOrLeftBounds > listObjectCenter.y)
					{
						fingerMoveSpeed = fingerMoveSpeed * 0.96f;
					}
					else
					{
						fingerMoveSpeed = fingerMoveSpeed * speedMultiplier;
					}
				}
				else
				{
					if (lastRowBotOrRightBounds > listObjectCenter.x && firstRowTopOrLeftBounds < listObjectCenter.x)
					{
						fingerMoveSpeed = fingerMoveSpeed * 0.96f;
					}
					else
					{
						fingerMoveSpeed = fingerMoveSpeed * speedMultiplier;
					}
				}

				speedMultiplier = speedMultiplier * 0.5f;

				if (MoveListCoroutine != null)
				{
					StopCoroutine(MoveListCoroutine);
				}

				MoveListCoroutine = MoveList();
				StartCoroutine(MoveListCoroutine);
			}
			else
			{
				CheckDirectionForBounce();
			}
		}

		/// <summary>
		/// Each row edit rebuilds the layout and limits, then checks for a bounce in case the list
		/// now sits past a limit.
		/// </summary>
		public virtual void AddRowAtLast(GameObject row)
		{
			GameObject newRow = Instantiate(row, new Vector2(0, 0), Quaternion.identity) as GameObject;
			newRow.transform.SetParent(listObject.transform);
			newRow.transform.SetAsLastSibling();
			RebuildList();
			CheckDirectionForBounce();
		}

		public virtual void RemoveRowAtLast()
		{
			GameObject actualRemovingRow = listObject.transform.GetChild(listChildCounts - 1).gameObject;
			// The row is detached first because Destroy is deferred, so RebuildList no longer sees
			// it among the children. If listChildCounts is 0, the index is -1 and GetChild throws.
			actualRemovingRow.transform.SetParent(null);
			Destroy(actualRemovingRow);
			RebuildList();
			CheckDirectionForBounce();
		}

		public virtual void AddRowAtStart(GameObject row)
		{
			GameObject newRow = Instantiate(row, new Vector2(0, 0), Quaternion.identity) as GameObject;
			newRow.transform.SetParent(listObject.transform);
			newRow.transform.SetAsFirstSibling();
			RebuildList();
			CheckDirectionForBounce();
		}

		public virtual void AddAtIndex(GameObject row, int index)
		{
			// Only existing indices are accepted, so appending at index listChildCounts is
			// refused; AddRowAtLast does that.
			if (index <= listChildCounts - 1)
			{
				GameObject newRow = Instantiate(row, new Vector2(0, 0), Quaternion.identity) as GameObject;
				newRow.transform.SetParent(listObject.transform);
				newRow.transform.SetSiblingIndex(index);
				RebuildList();
				CheckDirectionForBounce();
			}
			else
			{
				Debug.LogWarning("Index out of exception");
			}
		}

		public virtual void RemoveRowAStart(GameObject row)
		{
			GameObject actualRemovingRow = listObject.transform.GetChild(0).gameObject;
			actualRemovingRow.transform.SetParent(null);
			Destroy(actualRemovingRow);
			RebuildList();
			CheckDirectionForBounce();
		}

		public virtual void RemoveAtIndex(GameObject row, int index)
		{
			if (index <= listChildCounts - 1)
			{
				GameObject actualRemovingRow = listObject.transform.GetChild(index).gameObject;
				actualRemovingRow.transform.SetParent(null);
				Destroy(actualRemovingRow);
				RebuildList();
				CheckDirectionForBounce();
			}
		}

		/// <summary>
		/// Animates the submenu's local y one SmoothDamp step per frame and hides it at the end if
		/// disableAfter is set. Only vertical lists move it; in horizontal lists the difference
		/// stays 0, so the chain ends at once.
		/// </summary>
		private IEnumerator SubMenuSmoothDamp(GameObject subMenu, float time, float target, bool disableAfter = false)
		{
			yield return 0;
			float difference = 0;
			if (orientationState == ListOrientation.VERTICAL)
			{
				float newPosition = Mathf.SmoothDamp(subMenu.transform.localPosition.y, target, ref yVelocitySubMenu, time);
				subMenu.transform.localPosition = new Vector3(subMenu.transform.localPosition.x, newPosition, subMenu.transform.localPosition.z);
				difference = subMenu.transform.localPosition.y - target;
			}
		

			if (Mathf.Abs(difference) >= 0.0001f)
			{
				subMenuIenumerator = SubMenuSmoothDamp(subMenu, time, target, disableAfter);
				StartCoroutine(subMenuIenumerator);
			}
			else
			{
				if (disableAfter)
				{
					subMenu.gameObject.SetActive(false);
				}
			}
		}
	}
}
