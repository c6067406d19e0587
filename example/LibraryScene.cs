/*
 * Builds the library screen: a main canvas with a title and one button per book, and a reading
 * canvas nested inside it. Every book shares the same BookContent object and its Text child.
 * Clicking a book runs its showContents, and the Close button on the reading canvas runs
 * hideContents.
 */
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity.Golden;

/// <summary>
/// "Library": two books; a book shows its title and text on the reading canvas.
/// </summary>
public static class LibraryScene
{
    public static void Build()
    {
        Transform canvas = global::Build.UI("Canvas", null, typeof(Canvas)).transform;
        global::Build.ClickSource();
        global::Build.Text("BookTitle", canvas, "Library");
        GameObject reading = global::Build.UI("CanvasReading", canvas, typeof(Canvas), typeof(Animator));
        GameObject content = global::Build.UI("BookContent", reading.transform);
        global::Build.Text("Text", content.transform);

        BookButton first = Book(canvas, content, "Orientation Guide", "Classes start at nine. The library is open until ten at night.");
        Book(canvas, content, "Campus History", "The college was founded by the town's first teachers.");
        // Close is bound to the first book's hideContents, and that one binding serves whichever
        // book is open.
        global::Build.Button("CloseBook", reading.transform, "Close", first.hideContents);
    }

    /// <summary>
    /// Each book gets a button labelled with its title and a BookButton holding that title, its
    /// text and the shared content object.
    /// </summary>
    static BookButton Book(Transform canvas, GameObject content, string title, string text)
    {
        Button button = global::Build.Button(title, canvas, title, null);
        BookButton book = button.gameObject.AddComponent<BookButton>();
        book.BookContentObject = content;
        book.bookTitle = title;
        book.text = text;
        button.onClick.AddListener(book.showContents);
        return book;
    }
}
