/*
 * Turns a list of menu items into table data that the table control can lay out and draw. The
 * table has a fixed set of four columns (icon, label, shortcut text and submenu arrow) and two row
 * sets: a hidden header followed by the item rows. MenuTableDataSource chooses how the columns are
 * sized, switching to a single fixed-width label column when the menu belongs to a combo box.
 * BodyRowSet answers the table's per-cell questions (content, style, height, hover) by indexing
 * the shared item list, and gives separators a short row whose first cell spans all four columns.
 * MenuRightArrowImage draws the small right-pointing triangle shown for items that have children.
 */
using SimpleFramework.Media;
using System.Collections.Generic;

namespace SimpleFramework.Controls
{
    internal class MenuTableDataSource : TableDataSource
    {
        private ColumnSet columnSet;
        private RowSet[] rowSets;

        internal override RowSet[] RowSets => this.rowSets;

        internal override ColumnSet ColumnSet => this.columnSet;

        internal MenuTableDataSource(List<SimpleMenuItem> contextMenuItems, MenuType menuType, object sender)
        {
            // Row height for every non-separator item, handed to BodyRowSet as its default row
            // height.
            double defaultHeight = SimpleFramework.Media.SimpleGraphicsInterface.RoundToExactPixelsY(22);

            // The third argument numbers the columns 0 to 3, and BodyRowSet.GetCellContent
            // switches on these same column numbers, so reordering this array changes which
            // content lands in which column.
            TableColumn[] columns = new TableColumn[]
            {
                new TableColumn("Image", 10, 0)
                {
                    ExpandToContentWidth = true,
                },
                new TableColumn("Text", 10, 1)
                {
                    ExpandToContentWidth = true,
                },
                new TableColumn("Shortcut", 10, 2)
                {
                    ExpandToContentWidth = true,
                },
                new TableColumn("RightArrow", 10, 3)
                {
                    ExpandToContentWidth = true,
                },
            };

            // For a combo box dropdown, every column is collapsed to zero width with content
            // expansion turned off, and only the label column gets the combo box's width, so that
            // column alone sets the list's width.
            if (menuType == MenuType.ComboBox)
            {
                SimpleComboBox? comboBox = sender as SimpleComboBox;

                if (comboBox != null)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        columns[i].Width = 0;
                        columns[i].ExpandToContentWidth = false;
                    }

                    columns[1].Width = SimpleGraphicsInterface.RoundToExactPixelsX(comboBox.Width);
                }
                else
                {
                    // If the sender is not a SimpleComboBox, the default content-sized columns are
                    // kept and only a console warning is written.
                    System.Console.WriteLine("Warning: MenuType.ComboBox should be used with SimpleComboBox type");
                }
            }

            this.columnSet = new ColumnSet(columns);
            // The header row set comes before the body, and the body keeps the same
            // contextMenuItems list reference it was given.
            this.rowSets = new RowSet[]
            {
                new HiddenHeaderRowSet(),
                new BodyRowSet(contextMenuItems, defaultHeight),
            };
        }

        /// <summary>
        /// Every answer is read straight from the item list, so row index i is item i of that list.
        /// </summary>
        internal class BodyRowSet : RowSet
        {
            /// <summary>
            /// Separator rows use this fixed height instead of the default row height.
            /// </summary>
            private double separatorRowHeight = SimpleFramework.Media.SimpleGraphicsInterface.RoundToExactPixelsY(8);

            private List<SimpleMenuItem> rows;

            private CellStyle separatorStyle;

            private CellStyle disabledStyle;

            internal BodyRowSet(List<SimpleMenuItem> rows, double defaultRowHeight) : base(defaultRowHeight)
            {
                this.rows = rows;

                this.separatorStyle = new CellStyle()
                {
                    LeftPadding = 4,
                    RightPadding = 4,
                    FillHorizontal = true,
                    ForegroundPen = new SPen(Theme.Current.TabHoverForegroundBrush, .5),
                    BackgroundColor = SColors.Transparent,
                };

                this.disabledStyle = new CellStyle()
                {
                    ForegroundPen = new SPen(Theme.Current.DisabledControlForegroundBrush, .5),
                    BackgroundColor = SColors.Transparent,
                    IsEnabled = false,
                };

                // The total height is the sum of the per-row heights that GetRowHeight reports,
                // computed once in the constructor; for example, three items with one separator
                // give 2 × default height + separator height.
                this.TableHeight = 0;
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i] is SimpleMenuSeparator)
                    {
                        TableHeight += separatorRowHeight;
                    }
                    else
                    {
                        TableHeight += defaultRowHeight;
                    }
                }
            }

            internal override int RowCount => this.rows.Count;

            internal override CellContent GetCellContent(int row, int column)
            {
                SimpleMenuItem menuItem = this.rows[row];

                // A separator's column 0 spans all four columns (colspan 4) and draws with the
                // item's own IconImageRenderer, while columns 1 to 3 return LeftSpannedEmpty to
                // mark them as covered by that span.
                if (menuItem is SimpleMenuSeparator)
                {
                    if (column == 0)
                    {
                        return new CellContent(CellContent.ContentType.DynamicImage, menuItem.IconImageRenderer) { colspan = 4 };
                    }
                    else
                    {
                        return CellContent.LeftSpannedEmpty;
                    }
                }

                // For ordinary items, each column shows its piece only when it is present; a null
                // icon, header or gesture text yields an unspanned empty cell.
                if (column == 0)
                {
                    if (menuItem.IconImageRenderer != null)
                    {
                        return new CellContent(CellContent.ContentType.DynamicImage, menuItem.IconImageRenderer);
                    }
                    else
                    {
                        return CellContent.EmptyNotSpanned;
                    }
                }
                else if (column == 1)
                {
                    if (menuItem.Header != null)
                    {
                        return new CellContent(CellContent.ContentType.Text, menuItem.Header);
                    }
                    else
                    {
                        return CellContent.EmptyNotSpanned;
                    }
                }
                else if (column == 2)
                {
                    if (menuItem.InputGestureText != null)
                    {
                        return new CellContent(CellContent.ContentType.Text, menuItem.InputGestureText);
                    }
                    else
                    {
                        return CellContent.EmptyNotSpanned;
                    }
                }
                else if (column == 3)
                {
                    // The arrow appears only when the item has at least one child item.
                    if (menuItem.Items.Count > 0)
                    {
                        return new CellContent(CellContent.ContentType.DynamicImage, MenuRightArrowImage.Renderer);
                    }
                    else
                    {
                        return CellContent.EmptyNotSpanned;
                    }
                }
                else
                {
                    return CellContent.EmptyNotSpanned;
                }
            }

            internal override CellStyle? GetCellStyle(int row, int column)
            {
                SimpleMenuItem menuItem = this.rows[row];

                // Disabled is checked first, so a disabled separator gets the disabled style
                // rather than the separator style; enabled ordinary items return null and get no
                // style of their own here.
                if (!menuItem.IsEnabled)
                {
                    return this.disabledStyle;
                }

                if (menuItem is SimpleMenuSeparator)
                {
                    return this.separatorStyle;
                }

                return null;
            }

            /// <summary>
            /// False because separator rows differ in height from the others, so per-row heights
            /// come from GetRowHeight.
            /// </summary>
            internal override bool FixedRowHeight => false;

            internal override double GetRowHeight(int row)
            {
                if (rows[row] is SimpleMenuSeparator)
                {
                    return this.separatorRowHeight;
                }
                return this.DefaultRowHeight;
            }

            internal override bool CanHighlightRowOnMouseOver(int row)
            {
                // Any row outside the list returns false instead of indexing out of range;
                // separators and disabled items never highlight.
                if (row >= 0 && row < rows.Count)
                {
                    SimpleMenuItem menuItem = rows[row];

                    return !(menuItem is SimpleMenuSeparator) && menuItem.IsEnabled;
                }

                return false;
            }
        }
    }

    /// <summary>
    /// A stateless renderer, shared through the static Renderer instance.
    /// </summary>
    internal class MenuRightArrowImage : IDynamicTableImage
    {
        internal static MenuRightArrowImage Renderer = new MenuRightArrowImage();

        public DrawingResult DrawContent(
            SimpleFramework.Media.IDrawingContext drawingContext,
            double x,
            double y,
            double cellWidth,
            ColumnHorizontalAlignment horizontalAlignment,
            double cellHeight,
            double leftPadding,
            double rightPadding,
            bool measureOnly,
            double topPadding,
            double bottomPadding,
            CellStyle cellStyle
            )
        {
            double rightArrowWidth = 4.0;
            double rightArrowHeight = 7.0;

            // The paddings passed in are ignored and replaced by 2 on every side, so the arrow
            // needs 4 + 2 + 2 = 8 units of width and 7 + 2 + 2 = 11 of height.
            leftPadding = 2.0;
            rightPadding = leftPadding;
            topPadding = 2.0;
            bottomPadding = topPadding;
            double contentWidthWithPaddings = rightArrowWidth + leftPadding + rightPadding;
            double contentHeightWithPaddings = rightArrowHeight + topPadding + bottomPadding;

            // If the cell is smaller than that, nothing is drawn and the result reports false with
            // an empty point, but it still carries the required sizes.
            if (contentWidthWithPaddings > cellWidth || contentHeightWithPaddings > cellHeight)
            {
                return new DrawingResult(false, new SPoint(), rightArrowWidth, contentWidthWithPaddings, rightArrowHeight, contentHeightWithPaddings);
            }

            // For example, a 20 × 22 cell gives xLeft = 10 − 3.5 − 1 = 5.5 and yTop = 11 + 3.5 =
            // 14.5, which are then offset by the cell's x and y.
            double xLeft = (cellWidth / 2.0) - rightArrowHeight / 2.0 - 1.0;
            double yTop = (cellHeight / 2.0) + rightArrowHeight / 2.0;

            var pt = new SPoint(x + xLeft, y + yTop);
            
            // With measureOnly set, drawing is skipped, but the same point and sizes are returned
            // as for a real draw.
            if (!measureOnly)
            {
                DrawingFunctions.DrawTrianglePointRight(drawingContext, SBrushes.Black, null, pt, rightArrowWidth, rightArrowHeight);
            }

            return new DrawingResult(true, pt, rightArrowWidth, contentWidthWithPaddings, rightArrowHeight, contentHeightWithPaddings);
        }
    }
}
