/*
 * Contract for a tree node built on WinForms types, covering text, colour, state flags, parent and
 * children, a context menu and drag events. Several getters, setters and handler add/remove pairs
 * are plain methods marked SpecialName rather than C# properties or events, so callers invoke them
 * directly.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WUL.Ctrls;

public interface ITreeItem {
    bool BeginEdit(string newText);
    void EndEdit(bool isCancel);

    void Collapse();
    void Expand();
    void SetSelected(bool selected);

    void EnsureVisible();
    void Remove();

    string Text { get; set; }
    Color ForeColor { get; set; }

    [SpecialName]
    object Tag();

    [SpecialName]
    void SetTag(object tag);

    bool IsSelected { get; set; }
    bool IsExpanded { get; set; }
    bool AllowDrop { get; set; }
    bool Enabled { get; set; }
    bool HasChildren { get; set; }

    [SpecialName]
    IList Children();

    [SpecialName]
    ITreeItem Parent();

    [SpecialName]
    void SetParent(ITreeItem parent);

    [SpecialName]
    object Owner();

    [SpecialName]
    bool IsRoot();

    [SpecialName]
    NodeFlags Flags();

    ContextMenuStrip ContextMenuStrip { get; set; }

    [SpecialName]
    void AddContextMenuHandler(EventHandler handler);

    [SpecialName]
    void RemoveContextMenuHandler(EventHandler handler);

    /// <summary>
    /// DragStart uses the library's GControlEventHandler, while the other drag events use standard
    /// WinForms handler types.
    /// </summary>
    event GControlEventHandler DragStart;
    event DragEventHandler DragDrop;
    event DragEventHandler DragEnter;
    event DragEventHandler DragOver;
    event EventHandler DragLeave;

    /// <summary>
    /// Label-edit handlers are added and removed through a pair of methods, not through an event
    /// declaration.
    /// </summary>
    [SpecialName]
    void AddLabelEditHandler(GCustomTreeNodeLabelEditEventHandler handler);

    [SpecialName]
    void RemoveLabelEditHandler(GCustomTreeNodeLabelEditEventHandler handler);
}
