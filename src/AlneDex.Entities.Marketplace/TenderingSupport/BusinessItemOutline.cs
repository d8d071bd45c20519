/*
 * An outline line entity. Its Identifier and three link fields let
 * DataLineContainerOperationManager chain it to other lines. It also carries a title and a
 * business item.
 */
using System;
using AlneDex.Entities.Marketplace.DataSheet;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.TenderingSupport
{
    public class BusinessItemOutline : BaseEntity, IDataLine
    {
        public string Identifier { get; set; }

        public string Title { get; set; }

        public string ParentLine { get; set; }

        public string SiblingLine { get; set; }

        public string FirstChildLine { get; set; }

        public BusinessItem BusinessItem { get; set; }

        public void AssignIdentifier()
        {
            // Gives a new GUID string on each call, so calling it on a linked line leaves other
            // lines pointing at the old identifier.
            Identifier = Guid.NewGuid().ToString();
        }
    }
}
