// Builds an outline with a few lines and children, saves it, reads it back by id and prints it
// as an indented tree.
using System;
using AlneDex.Entities.Marketplace.DataSheet;
using AlneDex.Entities.Marketplace.TenderingSupport;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;

// Set only inside the transaction body, after the save, and read once the using block ends to load
// the outline back.
long id = 0;
var application = new ApplicationInfo { ClientApplicationName = CommonSettings.ApplicationName, ClientApplicationDateTime = DateTime.UtcNow };
var session = new SessionInfo { ResponsibleUser = CommonSettings.SystemUserCode, LoggedCompanyCode = CommonSettings.SystemCompanyCode };

using (var transaction = new BusinessTransactionWrapper(() =>
{
    var container = new BusinessItemOutlineContainer { Name = "Office supplies" };
    // FindLinesMode stays at its default, DataSheet, so the manager looks up lines only in its
    // Results and container.DataLines, never in the database. Nothing reaches DataLines until the
    // AddRange below.
    var manager = new DataLineContainerOperationManager<BusinessItemOutline>(container);
    var paper = NewLine("Paper");
    var pens = NewLine("Pens");

    manager.AddAtLastPosition(paper);
    manager.AddAtLastPosition(pens);
    manager.AddAtLastPosition(NewLine("A4"), paper);
    manager.AddAtLastPosition(NewLine("A3"), paper);
    // The line above Pens is Paper, so Folders goes after Paper and points at Pens. The printed
    // tree is Paper (A4, A3), Folders, Pens (Blue).
    manager.AddAtAbovePosition(NewLine("Folders"), pens);
    manager.AddAtFirstPosition(NewLine("Blue"), pens);

    // The order of the dictionary values does not matter here, because the outline order is
    // carried by the links.
    container.DataLines.AddRange(manager.Results.NewLines.Values);
    BusinessItemOutlineContainer.Repository.Save(container);
    id = container.Id;
}, "OutlineExample", application, session, new ProcessInfo()))
{
    transaction.Execute();
}

var saved = BusinessItemOutlineContainer.Repository.GetById(id);
Console.WriteLine($"{saved.Name} (id {saved.Id})");
Print(saved.FirstChildLine, 1);

BusinessItemOutline NewLine(string title)
{
    var line = new BusinessItemOutline { Title = title };
    line.AssignIdentifier();
    return line;
}

void Print(string identifier, int depth)
{
    // A null link matches no line, since NewLine gives every line an identifier, so each loop
    // stops at the end of its chain.
    for (var line = saved.Outlines.Find(l => l.Identifier == identifier); line != null; line = saved.Outlines.Find(l => l.Identifier == line.SiblingLine))
    {
        Console.WriteLine(new string(' ', depth * 2) + line.Title);
        Print(line.FirstChildLine, depth + 1);
    }
}
