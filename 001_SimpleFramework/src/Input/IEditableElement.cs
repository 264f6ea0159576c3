/*
 * Declares the editing contract an element implements: three capability queries, clipboard and
 * undo/redo commands, caret moves that each take a select flag, and argument-less text-input
 * commands; the element alone decides what each one does.
 */
namespace SimpleFramework.Input
{
    /// <summary>
    /// An element that takes the editing keys: the input manager maps each key to one of these
    /// commands while the element has keyboard focus.
    /// </summary>
    public interface IEditableElement
    {
        /// <summary>
        /// These report whether Cut, Copy and Paste have something to act on; the interface itself
        /// does not stop a call when they are false.
        /// </summary>
        bool CanCut { get; }

        bool CanCopy { get; }

        bool CanPaste { get; }

        void Cut();

        void Copy();

        void Paste();

        void Undo();

        void Redo();

        void SelectAll();

        /// <summary>
        /// Every move command shares the bool select parameter, so one method serves both the plain
        /// and the selecting form of a key.
        /// </summary>
        void MoveUpByParagraph(bool select);

        void MoveUpByLine(bool select);

        void MoveDownByParagraph(bool select);

        void MoveDownByLine(bool select);

        void MoveLeftByWord(bool select);

        void MoveLeftByCharacter(bool select);

        void MoveRightByWord(bool select);

        void MoveRightByCharacter(bool select);

        void MoveToWindowTop(bool select);

        void MoveToColumnStart(bool select);

        void MoveUpByPage(bool select);

        void MoveToWindowBottom(bool select);

        void MoveToColumnEnd(bool select);

        void MoveDownByPage(bool select);

        void MoveToDocumentEnd(bool select);

        void MoveToLineEnd(bool select);

        void MoveToDocumentStart(bool select);

        void MoveToLineStart(bool select);

        /// <summary>
        /// The input commands pass no text or position, so the element applies each at its own
        /// current state.
        /// </summary>
        void InputShiftBackspace();

        void InputDeletePreviousWord();

        void InputBackspace();

        void InputDeleteNextWord();

        void InputDelete();

        void InputEnterLineBreak();

        void InputEnterParagraphBreak();

        void InputShiftSpace();

        void InputSpace();

        void InputTabBackward();

        void InputTabForward();

        void InputToggleInsert();
    }
}
