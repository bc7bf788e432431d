/*
 * Lays radio buttons out as a jagged array indexed [row][column] and keeps one answer text per
 * row, which receives the Value of that row's pressed button. Four factories build a single row, a
 * single column (stored as one row but stacked vertically), a grid allowing one press per row, or
 * a square grid allowing one press per row and per column. Each factory installs the matching
 * validate callback on every button and routes both click and release to buttonPressed.
 * buttonPressed writes the row's answer store and raises onButtonEvent with a linear button
 * number. setByAnswer replays stored answers as clicks once the buttons exist, and persistence
 * records grid type, size and counts as attributes rather than saving the buttons.
 */
using System;
using System.Collections.Generic;

using Castle.Utilities;
using Castle.Units;

namespace Castle
{
	public class cuiRadioButtonGroupLegacy : cuiWindow, cuiRadioButtonGroupInterface
	{
        /// used when making windows, not for persistence
		protected enum GridType
		{
			Row,
			Column,
			Grid,
			MutexGrid
		}

		/// <summary>
		/// Jagged [row][column]; the column layout still uses a single row, so array[0] holds all
		/// of its buttons.
		/// </summary>
		protected cuiRadioButton[][]        array;
		/// <summary>
		/// One answer store per row, any of which may be null; buttonPressed and
		/// validateExclussively write into these.
		/// </summary>
		private   dtTextInterface[]			answerList;
		/// <summary>
		/// The size the buttons were last laid out for; the Size setter skips layout when asked for
		/// this same size again.
		/// </summary>
		protected Vector2i					groupWindowSize;

        /// <summary>
        /// Set only by makeColumn; it switches the Size layout from across to down.
        /// </summary>
        private   bool						isColumn = false;

		private   bool						readOnly = false;

		// for persistence
		private GridType gridType;

		protected cuiRadioButtonGroupLegacy(cuiWindow parent, int rows, int columns, String name) : base(parent, name) 
		{ 
			// Each row gets its own column array and a null answer slot; the factories fill in the
			// answer stores afterwards.
			array = new cuiRadioButton[rows][];
			answerList = new dtTextInterface[rows];
			for(int row = 0; row < rows; row++)
			{
				array[row] = new cuiRadioButton[columns];
			}
		}

        // public delegate from legacy radio button object
        public event Defines.OnRadioButtonEvent onButtonEvent;

		public static cuiRadioButtonGroupLegacy makeRow(cuiWindow parent, int columns, 
                                                  List<dtTextInterface> columnValues = null, 
											      // this lets us adjust the data store and if the caller needs to reset the display only
											      dtTextInterface answerStorage = null,
											      String name = "")
		{
			cuiRadioButtonGroupLegacy group = null;
            // Only CASTLE and UNITY3D produce a group; the lines below dereference group, so
            // UseCastleImpl must be one of these two.
            if (Defines.UseCastleImpl == Defines.CastleImplementation.CASTLE)
            {
				group = new cuiRadioButtonGroupLegacy(parent, 1, columns, name);
			}
			else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
			{
				group = new cuiRadioButtonGroupLegacy_Unity3D(parent, 1, columns, name);
			}
			group.gridType = GridType.Row;
			// May be null; buttonPressed then swallows the failed write and still raises its
			// event.
			group.answerList[0] = answerStorage;
			Defines.ValidateRadioStateSource validateRowDelegate = new Defines.ValidateRadioStateSource(group.validateSingleRow);
			Defines.OnButtonEvent onButtonEventDelegate = new Defines.OnButtonEvent(group.buttonPressed);
			// make 1 x n set of radio buttons, no other buttons can be pressed
			Vector2i buttonSize = new Vector2i(25, 25);
			Vector2i buttonPos  = new Vector2i(0,0);
			for(int col = 0; col < group.array[0].Length; col++)
			{
				// When given, columnValues needs at least one entry per column, indexed by column.
				if(columnValues != null)
				{
                    group.array[0][col] = cuiRadioButton.makeRadioButton(group, columnValues[col]);
				}
				else
				{
                    group.array[0][col] = cuiRadioButton.makeRadioButton(group);
				}
				// Every button shares one validator and one handler, and release is routed to
				// buttonPressed just like click.
				group.array[0][col].ValidateNextStateSource = validateRowDelegate;
				group.array[0][col].OnClickDelegate = onButtonEventDelegate;
				group.array[0][col].OnReleaseDelegate = onButtonEventDelegate;
				group.array[0][col].Pos = buttonPos;
				group.array[0][col].Size = buttonSize;
				// The step is 110% of the width truncated to int: 25 * 1.1 = 27.5 gives 27, so
				// buttons sit at x = 0, 27, 54 and so on.
				buttonPos.x += (int)(buttonSize.x * 1.1f);
			}

			// set the button presses if we have survey answers from previous
			group.setByAnswer();

			return group;
		}

		public static cuiRadioButtonGroupLegacy makeColumn(cuiWindow parent,
                                              int rows, 
                                              List<dtTextInterface> rowValues = null, 
											  // this lets us adjust the data store and if the
											  // caller needs to reset the display only
											  dtTextInterface answerStorage = null,
											  String name = "")
		{
			cuiRadioButtonGroupLegacy group = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.CASTLE)
			{
				// A column is one row of rows buttons; only isColumn and the y step below set it
				// apart from makeRow.
				group = new cuiRadioButtonGroupLegacy(parent, 1, rows, name);
			}
			else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
			{
				group = new cuiRadioButtonGroupLegacy_Unity3D(parent, 1, rows, name);
			}
			group.isColumn = true;
			group.gridType = GridType.Column;
			group.answerList[0] = answerStorage;
			Defines.ValidateRadioStateSource validateRowDelegate = new Defines.ValidateRadioStateSource(group.validateSingleRow);
			Defines.OnButtonEvent onButtonEventDelegate = new Defines.OnButtonEvent(group.buttonPressed);
			// make 1 x n set of radio buttons, no other buttons can be pressed
			Vector2i buttonSize = new Vector2i(25, 25);
			Vector2i buttonPos  = new Vector2i(0,0);
			for(int row = 0; row < group.array[0].Length; row++)
			{
				if(rowValues != null)
				{
                    group.array[0][row] = cuiRadioButton.makeRadioButton(group, rowValues[row]);
				}
				else
				{
                    group.array[0][row] = cuiRadioButton.makeRadioButton(group);
				}
				group.array[0][row].ValidateNextStateSource = validateRowDelegate;
				group.array[0][row].OnClickDelegate = onButtonEventDelegate;
				group.array[0][row].OnReleaseDelegate = onButtonEventDelegate;
				group.array[0][row].Pos = buttonPos;
				group.array[0][row].Size = buttonSize;
				// Same 27-pixel step as makeRow, applied downward.
				buttonPos.y += (int)(buttonSize.y * 1.1f);
			}

			// set the button presses if we have survey answers from previous
			group.setByAnswer();

			return group;
		}

		public static cuiRadioButtonGroupLegacy makeGrid(cuiWindow parent, int columns, int rows,
												   List<dtTextInterface> columnValues = null, 
											       List<dtTextInterface> answerStorage = null,
											       String name = "")
		{
			cuiRadioButtonGroupLegacy group = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.CASTLE)
			{
				// The constructor takes rows then columns, while this factory takes columns then
				// rows.
				group = new cuiRadioButtonGroupLegacy(parent, rows, columns, name);
			}
			else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
			{
				group = new cuiRadioButtonGroupLegacy_Unity3D(parent, rows, columns, name);
			}
			group.gridType = GridType.Grid;
			Defines.ValidateRadioStateSource validateRowDelegate = new Defines.ValidateRadioStateSource(group.validateGrid);
			Defines.OnButtonEvent onButtonEventDelegate = new Defines.OnButtonEvent(group.buttonPressed);

			// make n x m set of radio buttons, no other buttons can be pressed
			Vector2i buttonSize = new Vector2i(25, 25);
			Vector2i buttonPos  = new Vector2i(0,0);
			for(int row = 0; row < group.array.Length; row++)
			{
				// When given, answerStorage needs an entry per row, and columnValues needs an
				// entry per column.
				if(answerStorage != null)
				{
					group.answerList[row] = answerStorage[row];
				}
				for(int col = 0; col < group.array[row].Length; col++)
				{
					if(columnValues != null)
					{
						group.array[row][col] = cuiRadioButton.makeRadioButton(group, columnValues[col]);
					}
					else
					{
						group.array[row][col] = cuiRadioButton.makeRadioButton(group);
					}
					group.array[row][col].ValidateNextStateSource = validateRowDelegate;
					group.array[row][col].OnClickDelegate = onButtonEventDelegate;
					group.array[row][col].OnReleaseDelegate = onButtonEventDelegate;
					group.array[row][col].Pos = buttonPos;
					group.array[row][col].Size = buttonSize;
					buttonPos.x += (int)(buttonSize.x * 1.1f);
				}
				// The next row starts 27 pixels lower, back at x = 0.
				buttonPos.y += (int)(buttonSize.y * 1.1f);
				buttonPos.x = 0;
			}

			// set the button presses if we have survey answers from previous
			group.setByAnswer();

			return group;
		}

		public static cuiRadioButtonGroupLegacy makeMutuallyExclusive(cuiWindow parent, int dimension,
													 List<dtTextInterface> columnValues = null,
											         List<dtTextInterface> answerStorage = null,
											         String name = "")
		{
			cuiRadioButtonGroupLegacy group = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.CASTLE)
			{
				// A square grid: dimension rows, each holding dimension buttons.
				group = new cuiRadioButtonGroupLegacy(parent, dimension, dimension, name);
			}
			else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
			{
				group = new cuiRadioButtonGroupLegacy_Unity3D(parent, dimension, dimension, name);
			}
			group.gridType = GridType.MutexGrid;
			// Unlike makeGrid's validator, this one also clears pressed buttons in the same column
			// of other rows.
			Defines.ValidateRadioStateSource validateRowDelegate = new Defines.ValidateRadioStateSource(group.validateExclussively);
			Defines.OnButtonEvent onButtonEventDelegate = new Defines.OnButtonEvent(group.buttonPressed);

			// make n x m set of radio buttons, no other buttons can be pressed
			Vector2i buttonSize = new Vector2i(25, 25);
			Vector2i buttonPos  = new Vector2i(0,0);
			for(int row = 0; row < group.array.Length; row++)
			{
				if(answerStorage != null)
				{
					group.answerList[row] = answerStorage[row];
				}
				for(int col = 0; col < group.array[row].Length; col++)
				{
					if(columnValues != null)
					{
						group.array[row][col] = cuiRadioButton.makeRadioButton(group, columnValues[col]);
					}
					else
					{
						group.array[row][col] = cuiRadioButton.makeRadioButton(group);
					}
					group.array[row][col].ValidateNextStateSource = validateRowDelegate;
					group.array[row][col].OnClickDelegate = onButtonEventDelegate;
					group.array[row][col].OnReleaseDelegate = onButtonEventDelegate;
					group.array[row][col].Pos = buttonPos;
					group.array[row][col].Size = buttonSize;
					buttonPos.x += (int)(buttonSize.x * 1.1f);
				}
				buttonPos.y += (int)(buttonSize.y * 1.1f);
				buttonPos.x = 0;
			}

			// set the button presses if we have survey answers from previous
			group.setByAnswer();

			return group;
		}

		// ONLY USE THIS TO RESET, NOT TO MANIPULATE THE RESPONSES
		// for mutually exclusive groups use click() on the whole group to manipulate the buttons
		public void releaseAll()
		{
			for(int row = 0; row < array.Length; row++)
			{
				for(int col = 0; col < array[row].Length; col++)
				{
					array[row][col].release();
				}
			}
		}

		// lookup control events
		protected void buttonPressed(cuiButton sender)
		{
			// do lookups
			int row = 0, col = 0;
            if (findButton((cuiRadioButton)sender, out row, out col))
			{
				// Row-major numbering: in a 4-column grid, row 1 column 2 gives 1 * 4 + 2 = 6, the
				// same numbering getButtonCoord reverses.
				int buttonNumber = row * array[row].Length + col;
				// The empty catch lets a row with no answer store pass through, so the listener
				// below still fires.
				try
				{
					// A button left Depressed stores its Value as the row's answer; any other
					// state, such as after a release, clears it.
					if(sender.State == cuiButton.ButtonState.Depressed)
					{
                        answerList[row].RawValue = sender.Value;
					}
					else
					{
                        answerList[row].RawValue = String.Empty;
					}
				}
				catch(Exception)
				{
				}

				// update legacy listener
				if(onButtonEvent != null)
				{
					onButtonEvent(this, (cuiRadioButton)sender, buttonNumber);
				}
			}
		}

		/// <summary>
		/// Runs at the end of each factory, after every button exists. It is the only place stored
		/// answers turn back into button states.
		/// </summary>
		private void setByAnswer()
		{
			// IF WE HAVE ANSWERS IN OUR STORE, USE THEM TO REPOPULATE THE GUI
			for(int row = 0; row < answerList.Length; row++) 
			{
				dtTextInterface answer = answerList[row];
				// Rows with no store or an empty answer are skipped. Every button whose Value
				// equals the answer is clicked, and each click passes through that button's
				// validator.
				if(answer != null && answer.Value != String.Empty)
				{
					foreach(cuiRadioButton target in array[row])
					{
						if(target.Value == answer.Value)
						{
							target.click();
						}
					}
				}
			}
		}

		// validate callbacks
		protected bool validateSingleRow(cuiRadioButton button, cuiButton.ButtonState state)
		{
			// Only a move to Depressed is approved, after releasing the other pressed buttons of
			// row 0; every other requested state returns false.
			if(state == cuiButton.ButtonState.Depressed)
			{
				// only put down one button
				return validateByRow(0, button);
			}
			return false;
		}

		protected bool validateGrid(cuiRadioButton button, cuiButton.ButtonState state)
		{
			if(state == cuiButton.ButtonState.Depressed)
			{
				// only put down one button in a row
				int row = 0, col = 0;
                // A button that is not found in the array is refused.
                if (findButton(button, out row, out col))
				{
					// only put down one button per row
					validateByRow(row, button);
					// validateByRow's result is discarded; the press is approved whenever the
					// button is found.
					return true;
				}
			}

			return false;
		}

		// one pressed button per column, AND no other button pressed per row
		// mutually exclusive logic on top of grid restriction
		protected bool validateExclussively(cuiRadioButton button, cuiButton.ButtonState state)
		{
			if(state == cuiButton.ButtonState.Depressed)
			{
				int row = 0, col = 0;
                if (findButton(button, out row, out col))
				{
					// Example: in a 3 x 3 grid, pressing row 0 column 2 releases any pressed
					// button at row 1 or 2 in column 2 and empties those rows' answers. It then
					// releases the other pressed buttons of row 0.
					for(int r = 0; r < array.Length; r++)
					{
						if(row != r)
						{
							if(array[r][col].State == cuiButton.ButtonState.Depressed)
							{
								array[r][col].release();
								if(answerList[r] != null)
								{
									answerList[r].RawValue = String.Empty;
								}
							}
						}
					}
					validateByRow(row, button);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Releases every Depressed button in the row except the given one, and always returns
		/// true.
		/// </summary>
		private bool validateByRow(int row, cuiButton button)
		{
			foreach(cuiRadioButton but in array[row])
			{
				if(but != button)
				{
					if(but.State == cuiButton.ButtonState.Depressed)
					{
						but.release();
					}
				}
			}
			return true;
		}

		private bool findButton(cuiRadioButton button, out int row, out int col) 
		{
			row = 0;
			col = 0;
			// Row-major linear scan; row and col are meaningful only when it returns true.
			for(row = 0; row < array.Length; row++)
			{
				for(col = 0; col < array[row].Length; col++)
				{
					if(array[row][col] == button)
					{
						return true;
					}
				}
			}
			return false;
		}
        // end handler/callback methods

        // this allows inherited classes to implement their own buttons
		public cuiRadioButton getButton(int button)
		{
			if(array.Length == 0)
			{
				return null;
			}
			int row = 0;
			int col = 0;
			// get the row and col
			getButtonCoord(button, out row, out col);
			// getButtonCoord's result is not checked here; the empty case has already returned
			// null above.
			return getButton(row, col);

		}

		public cuiRadioButton getButton(int row, int col)
		{
			// Out-of-range coordinates are caught and reported as null instead of throwing.
			try
			{
				return array[row][col];
			}
			catch(Exception)
			{
				return null;
			}
		}

		public bool getButtonCoord(int buttonNum, out int row, out int col)
		{
			col = 0;
			row = 0;
			if(array.Length == 0)
			{
				return false;
			}
			// The first row's length is used for every row: with 3 columns, button 7 gives row 7 /
			// 3 = 2 and col 7 % 3 = 1.
			row = buttonNum/(array[0].Length);
			col = buttonNum % array[0].Length;
			return true;
		}

		public void setSound(cuiButton.ButtonState state, cuiButton.ButtonStateTransition transition, casSound sound)
		{
			// Gives every button in every row the same sound for this state and transition.
			for(int row = 0; row < array.Length; row++)
			{
				for(int col = 0; col < array[row].Length; col++)
				{
					array[row][col].setSound(state, transition, sound);
				}
			}
		}

        public override Vector2i Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				// Layout reruns only for a size different from the last one; buttons are moved but
				// not resized.
				if((value.x != groupWindowSize.x) || (value.y != groupWindowSize.y))
				{
					base.Size = new Vector2i(0, 0);       // work out math relative to data store, otherwise bad scale calculation
					groupWindowSize = value;
					// The height is split over the rows: a height of 60 with 2 rows gives y = 0
					// and 30.
					int rowWidth = value.y / array.Length;
					for(int r = 0; r < array.Length; r++)
					{
						// The width is split over the buttons in the row: a width of 300 with 3
						// buttons gives x = 0, 100 and 200.
						int colWidth = value.x / array[r].Length;
						for(int c = 0; c < array[r].Length; c++)
						{
							if(array[r][c].Parent == this)                  // MAKE SURE IT IS MY WINDOW SIZE
							{
								if(isColumn)
								{
									// In the single-row column layout r is 0, so x stays 0 and y
									// steps by the height over the button count: a height of 200
									// with 4 buttons gives 0, 50, 100 and 150.
									array[r][c].Pos = new Vector2i(r * (value.x / array.Length), c * (value.y / array[r].Length));
								}
								else
								{
									array[r][c].Pos = new Vector2i(c * colWidth, r * rowWidth);
								}
							}
						}
					}
				}
			}
		}

		public Vector2i GroupWindowSize
        {
            set
            {
                // Size must be set before groupWindowSize; storing the new value first would make
                // the Size setter see no change and skip the layout.
                Size = value;
                groupWindowSize = value;
            }
            get
            {
                return groupWindowSize;
            }
        }

        public bool ReadOnly
        {
            set
            {
                // Pushes the flag to every button before recording it on the group.
                for (int row = 0; row < array.Length; row++)
                {
                    for (int column = 0; column < array[row].Length; column++)
                    {
                        array[row][column].ReadOnly = value;
                    }
                }
                readOnly = value;
            }
            get
            {
                return readOnly;
            }
        }

		// PERSISTENCE
        public override Type getUnityType()
        {
            return this.GetType();
        }

        public override cuiWindowDataType getWindowData()
        {
            string castlePrefix = "Castle.";
            // TrimStart strips any leading run of the characters in "Castle.", not the exact
            // prefix; for this type's full name that removes just the namespace.
            cuiWindowDataType windowData = new cuiWindowDataType(getUnityType().ToString().TrimStart(castlePrefix.ToCharArray()), Name);
            windowData.attributes = getWindowDataAttributes();
            // if you are a group window, there are no children buttons
            List<cuiWindow> radioButtons = new List<cuiWindow>();
            // Grid buttons are left out of the children; only other subwindows are written, and
            // the grid itself is described by the attributes.
            foreach (cuiWindow[] row in array)
            {
                foreach (cuiWindow button in row)
                {
                    radioButtons.Add(button);
                }
            }
            foreach (cuiWindow window in SubWindows)
            {
                if (!radioButtons.Contains(window))
                {
                    windowData.children.Add(window.getWindowData());
                }
            }

            return windowData;
        }

        public override List<cuiAttributePair> getWindowDataAttributes()
        {
            List<cuiAttributePair> dataAttrs = base.getWindowDataAttributes();
            dataAttrs.Add(cuiFactory.makeGroupTypeAttr(gridType.ToString()));
            dataAttrs.Add(cuiFactory.makeGroupSizeAttr(GroupWindowSize));
            switch (gridType)
            {
                case GridType.Row:
                    // For Row, the value passed to makeRowAttr is the number of buttons in the
                    // single row.
                    dataAttrs.Add(cuiFactory.makeRowAttr(array[0].Length));
                    break;
                case GridType.Column:
                    // For Column, the single stored row holds all of the column's buttons, so its
                    // length is the column's button count.
                    dataAttrs.Add(cuiFactory.makeColumnsAttr(array[0].Length));
                    break;
                case GridType.Grid:
                    dataAttrs.Add(cuiFactory.makeRowAttr(array.Length));
                    // Grid and MutexGrid write both counts, with the column count taken from the
                    // first row.
                    dataAttrs.Add(cuiFactory.makeColumnsAttr(array[0].Length));
                    break;
                case GridType.MutexGrid:
                    dataAttrs.Add(cuiFactory.makeRowAttr(array.Length));
                    dataAttrs.Add(cuiFactory.makeColumnsAttr(array[0].Length));
                    break;
            }

            return dataAttrs;
        }
        // END OF PERSISTENCE
	}
}
