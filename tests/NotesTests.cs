// The notes tab's jobs: add and edit a note, move between notes, delete, share, reorder and delete
// in edit mode.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Each test drives an App with scripted commands ("click", "type", "call") and then checks two
/// things: the text that Show returns and the rows stored in T_TABMEMOS.
/// </summary>
public class NotesTests
{
	/// <summary>The notes tab with these notes, added in turn (the last one on top), back on the list.</summary>
	static App WithNotes(params string[] texts)
	{
		var app = new App();
		// The notes tab has to be open first, because the add, edit and input controls all belong
		// to TabNotesController.
		app.Run("click menuItemNotes");
		// Each text gets its own add, edit and type sequence, so WithNotes("A", "B") lists B above
		// A.
		foreach (string text in texts)
			app.Run("click TabNotesController.btnAdd", "click TabNotesController.btnTextEdit",
				"type TabNotesController.inputContentHidden \"" + text + "\"");
		// Going back leaves every test starting on the list, not inside the last note typed.
		app.Run("click TabNotesController.objBack");
		return app;
	}

	/// <summary>The rows' titles, top to bottom, as the screen shows them.</summary>
	static string[] Rows(string screen) => screen.Split('\n').Where(l => l.Contains("textTabMemoContents"))
		.Select(l => l.Trim().Substring("textTabMemoContents ".Length).Trim('"')).ToArray();

	/// <summary>
	/// The query orders by TabMemoOrder, so index 0 is the top row of the list. Each row is cut
	/// down to its text, its date and its time.
	/// </summary>
	static List<Dictionary<string, object>> Stored() =>
		new SqliteDatabase(DataManager.DBName, false).ExecuteQuery("SELECT * FROM T_TABMEMOS ORDER BY TabMemoOrder;", null)
			.Rows.Select(r => new Dictionary<string, object> { ["text"] = r["TabMemoContents"], ["date"] = r["ModifyDate"], ["time"] = r["ModifyTime"] }).ToList();

	[Fact]
	public void AddingANoteOpensItOnTopAndSavesItsTextAndTime()
	{
		// The stored "Old" note sits under the two notes added next, which makes the expected row
		// order Milk, empty, Old.
		using var app = WithNotes("Old");
		// This note is opened but never typed into, so it is kept with empty text and an empty row
		// title.
		app.Run("click TabNotesController.btnAdd");
		Assert.Contains("textContent \"\"", app.Show());
		// A second note added while one is open cross-fades to it.
		app.Run("click TabNotesController.btnAdd", "click TabNotesController.btnTextEdit",
			"type TabNotesController.inputContentHidden \"Milk\\nEggs\"");
		string screen = app.Show();
		// The typed "\\n" reaches the note as a real line break, and the title is taken from the
		// first line only.
		Assert.Contains("textContent \"Milk\nEggs\"", screen);
		Assert.Contains("textTitle \"Milk\"", screen);
		DateTime now = DateTime.Now;
		var top = Stored()[0];
		Assert.Equal("Milk\nEggs", top["text"]);
		// The date is stored as an integer in year*10000 + month*100 + day form, so month 3, day 8
		// gives year*10000 + 308.
		Assert.Equal(now.Year * 10000 + now.Month * 100 + now.Day, top["date"]);
		app.Run("click TabNotesController.objBack");
		screen = app.Show();
		// The title counts every stored note, including the empty one.
		Assert.Contains("textTitle \"Notes (3)\"", screen);
		Assert.Equal(new[] { "Milk", "", "Old" }, Rows(screen));
		app.NoErrors();
	}

	[Theory]
	[InlineData("Same", false)]
	[InlineData("Changed", true)]
	public void EndingAnEditWritesOnlyChangedText(string typed, bool written)
	{
		using var app = WithNotes("Same");
		// Setting every row's ModifyTime to 1 marks it, so any write made after this shows up as a
		// time other than 1.
		new SqliteDatabase(DataManager.DBName, false).ExecuteNonQuery("UPDATE T_TABMEMOS SET ModifyTime = 1;", null);
		// Typing "Same" leaves the text as it was, so the time stays 1. Typing "Changed" rewrites
		// the note and its time.
		app.Run("click 1", "click TabNotesController.btnTextEdit", "type TabNotesController.inputContentHidden \"" + typed + "\"");
		Assert.Equal(written, (int)Stored()[0]["time"] != 1);
		// Either way, the stored text ends up equal to what was typed.
		Assert.Equal(typed, Stored()[0]["text"]);
		app.NoErrors();
	}

	[Fact]
	public void ArrowsMoveBetweenNotesInListOrder()
	{
		// The notes are added bottom first, so the list reads Top, Middle, Bottom and the second
		// row holds Middle.
		using var app = WithNotes("Bottom", "Middle", "Top");
		app.Run("click 2");
		Assert.Contains("textContent \"Middle\"", app.Show());
		app.Run("click TabNotesController.btnPrevArrow");
		string screen = app.Show();
		Assert.Contains("textContent \"Top\"", screen);
		// The previous arrow turns off at the top note of the list.
		Assert.Contains("btnPrevArrow [button off]", screen);
		// Two presses go Top, then Middle, then Bottom, and at the last note the next arrow turns
		// off.
		app.Run("click TabNotesController.btnNextArrow", "click TabNotesController.btnNextArrow");
		screen = app.Show();
		Assert.Contains("textContent \"Bottom\"", screen);
		Assert.Contains("btnNextArrow [button off]", screen);
		app.NoErrors();
	}

	[Theory]
	[InlineData("click btnCancel", new[] { "Doomed", "Keep" })]
	[InlineData("click CommonActionPanelController.objButtonYesNoMessage", new[] { "Keep" })]
	public void TheTrashBoxAsksBeforeDeleting(string answer, string[] rows)
	{
		using var app = WithNotes("Keep", "Doomed");
		app.Run("click 2", "click TabNotesController.btnTrashBox");
		Assert.Contains("textYesBtnNoMessage \"Delete\"", app.Show());
		app.Run(answer);
		Assert.DoesNotContain("textYesBtnNoMessage", app.Show());
		// Only the cancel case leaves the note open, so it goes back to the list before the rows
		// are read.
		if (rows.Length == 2)
		{
			Assert.Contains("textContent \"Doomed\"", app.Show());
			app.Run("click TabNotesController.objBack");
		}
		Assert.Contains("textTitle \"Notes (" + rows.Length + ")\"", app.Show());
		Assert.Equal(rows, Rows(app.Show()));
		// The stored count follows the rows: confirming removes the note's database row, and
		// cancelling keeps both rows.
		Assert.Equal(rows.Length, Stored().Count);
		app.NoErrors();
	}

	[Fact]
	public void ShareHandsOverTheNoteText()
	{
		using var app = WithNotes("Shopping\\nMilk");
		// Run returns the output log, where sharing writes "[share] text:" followed by the note's
		// text on the next lines.
		Assert.Contains("[share] text:\nShopping\nMilk", app.Run("click 1", "click TabNotesController.btnShare"));
		app.NoErrors();
	}

	[Fact]
	public void EditModeDeletesAndReordersRowsAndTheNextStartKeepsTheOrder()
	{
		// The list starts as D, C, B, A. Deleting TabMemoItemRow[1] removes C, and dragging D from
		// slot 0 down to y = -200 puts it in slot 2, which leaves B, A, D.
		using var app = WithNotes("A", "B", "C", "D");
		app.Run("click TabNotesController.objEdit",
			"click TabMemoItemRow[1].btnDelMark", "click TabMemoItemRow[1].btnDelete",
			// Hold D's grip, drag it down to the third slot (slot k is centred at y = -100k), let go.
			"call GripEventRecver[0].OnPointerDown @0,0", "call TabNotesController.OnBeginDragInScrollView",
			"call TabNotesController.OnDragInScrollView @0,-200", "call TabNotesController.OnEndDragInScrollView",
			"click TabNotesController.objDone");
		Assert.Equal(new[] { "B", "A", "D" }, Rows(app.Show()));
		Assert.Contains("textTitle \"Notes (3)\"", app.Show());
		// Leaving the tab in edit mode: coming back, the list is out of it and "+" works again.
		app.Run("click TabNotesController.objEdit", "click menuItemList", "click menuItemNotes");
		// A plain "[button]" entry for btnAdd shows that the add button is back in its normal
		// state.
		Assert.Contains("btnAdd [button]", app.Show());
		// After a restart the rows are built again from the stored TabMemoOrder values, so the
		// dragged order has to have been written.
		app.Boot();
		app.Run("click menuItemNotes");
		Assert.Equal(new[] { "B", "A", "D" }, Rows(app.Show()));
		app.NoErrors();
	}
}
