/*
 * Round-trip tests for BaseEntityDeserializer that serialize entities to an XML string, read them
 * back and compare fields. Setup registers the entity assembly's types with the deserializer only
 * if they are not already registered. It then opens a BusinessTransaction, followed by a
 * TransactionScope kept in Scope, and teardown disposes them in reverse order. The culture test
 * reads one serialized string under pt-PT and en-US to check that numbers and dates parse
 * independently of the thread culture.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Transactions;
using Moq;
using AlneDex.Entities.Marketplace.TenderingSupport;
using AlneDex.Entities.Marketplace.References;
using NUnit.Framework;
using Fenlalio.CommonLibrary;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class CustomizedSerializationTests
    {
        /// <summary>
        /// Holds the scope opened in setup so that teardown can dispose it; it is replaced before
        /// every test.
        /// </summary>
        internal TransactionScope Scope
        {
            get;
            set;
        }

        [SetUp]
        public void BeforeTestMethod()
        {
            // The check avoids registering the same assembly again, since setup runs before every
            // test.
            if (!BaseEntityDeserializer.HasAssemblyTypes(typeof(BusinessItemOutlineContainer).Assembly))
            {
                BaseEntityDeserializer.AddAssemblyTypes(typeof(BusinessItemOutlineContainer).Assembly);
            }

            const string SOURCE = "CustomizedSerializationTests";

            ApplicationInfo appInfo = new ApplicationInfo()
            {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow,
            };
            new BusinessTransaction(SOURCE, appInfo, new SessionInfo()
            {
                ResponsibleUser = CommonSettings.SystemUserCode,
                LoggedCompanyCode = CommonSettings.SystemCompanyCode
            }, new ProcessInfo(), false);

            // The scope is created after the business transaction, so AfterTestMethod can dispose
            // it first and unwind in reverse order of creation.
            Scope = new TransactionScope(TransactionScopeOption.Required, BaseEntity.DefaultTransactionOptions);
        }

        [TearDown]
        public void AfterTestMethod()
        {
            // Scope first, then the transaction context, the reverse of how BeforeTestMethod
            // created them.
            Scope.Dispose();
            BusinessTransaction.CurrentContext.Dispose();
        }

        [Test]
        public void SerializeAndDeserializeEntity()
        {
            EntityList<BusinessItemOutlineContainer> containers = new EntityList<BusinessItemOutlineContainer>();

            BusinessItemOutlineContainer container = new BusinessItemOutlineContainer();
            // The container is never persisted, so its Id is set directly.
            container.Id = BaseEntity.GenerateRandomId();
            container.Name = "UnitTest";
            container.Outlines = new EntityList<BusinessItemOutline>();

            BusinessItemOutline outline = new BusinessItemOutline();
            outline.Title = "First Section";
            // The identifier must exist before it is copied into container.FirstChildLine, so that
            // the container points at its only outline.
            outline.AssignIdentifier();
            container.FirstChildLine = outline.Identifier;
            container.Outlines.Add(outline);

            containers.Add(container);

            // All containers go into one XML string. After reading it back, only the count and the
            // first Name are compared.
            string serializeEntityList = BaseEntityDeserializer.SerializeEntityList(containers.ToArray(), "Questionnaire");

            EntityList<BusinessItemOutlineContainer> deserializedEntities = BaseEntityDeserializer.DeserializeListFromXml<BusinessItemOutlineContainer>(serializeEntityList);

            Assert.AreEqual(containers.Count, deserializedEntities.Count);
            Assert.AreEqual(containers[0].Name, deserializedEntities[0].Name);
        }

        [Test]
        public void SerializeAndDeserializeWithCultureChange()
        {
            // Assert.AreEqual on DateTime compares ticks, so the serialized form must keep the
            // full precision of this value.
            DateTime fixedValueDateTime = DateTime.UtcNow;
            // A value with a fractional part: pt-PT writes the decimal separator as a comma, so a
            // culture-dependent parse would not read 100.001 back unchanged.
            decimal fixedValueNumeric = 100.001M;
            string fixedValueText = "UnitTest";

            EvaluationScaleIntervalBoundary entity = new EvaluationScaleIntervalBoundary();
            entity.Id = BaseEntity.GenerateRandomId();
            entity.DefinitionType = BoundaryDefinitionTypeEnum.FIXED_VALUE;
            entity.FixedValueNumeric = fixedValueNumeric;
            entity.FixedValueText = fixedValueText;
            entity.FixedValueDateTime = fixedValueDateTime;

            // The string is produced once under the starting culture and reused by all three reads
            // below.
            string serializedEntity = BaseEntityDeserializer.SerializeEntity(entity);
            var deserializedBaseEntity = BaseEntityDeserializer.DeserializeFromXml<EvaluationScaleIntervalBoundary>(serializedEntity);

            Assert.AreEqual(entity.Id, deserializedBaseEntity.Id);
            Assert.AreEqual(entity.DefinitionType, deserializedBaseEntity.DefinitionType);
            Assert.AreEqual(entity.FixedValueNumeric.Value, deserializedBaseEntity.FixedValueNumeric.Value);
            Assert.AreEqual(entity.FixedValueText, deserializedBaseEntity.FixedValueText);
            Assert.AreEqual(entity.FixedValueDateTime.Value, deserializedBaseEntity.FixedValueDateTime.Value);


            //Check deserializing with a different Culture
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("pt-pt");
            // CurrentCulture is the setting that drives ordinary number and date parsing, and both
            // it and the UI culture are switched.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("pt-pt");
            var deserializedBaseEntityPT = BaseEntityDeserializer.DeserializeFromXml<EvaluationScaleIntervalBoundary>(serializedEntity);
            Assert.AreEqual(entity.Id, deserializedBaseEntityPT.Id);
            Assert.AreEqual(entity.DefinitionType, deserializedBaseEntityPT.DefinitionType);
            Assert.AreEqual(entity.FixedValueNumeric.Value, deserializedBaseEntityPT.FixedValueNumeric.Value);
            Assert.AreEqual(entity.FixedValueText, deserializedBaseEntityPT.FixedValueText);
            Assert.AreEqual(entity.FixedValueDateTime.Value, deserializedBaseEntityPT.FixedValueDateTime.Value);

            // The thread stays in en-US after this test, and the same string is read a third time
            // under that culture.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-us");
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-us");
            var deserializedBaseEntityUS = BaseEntityDeserializer.DeserializeFromXml<EvaluationScaleIntervalBoundary>(serializedEntity);
            Assert.AreEqual(entity.Id, deserializedBaseEntityUS.Id);
            Assert.AreEqual(entity.DefinitionType, deserializedBaseEntityUS.DefinitionType);
            Assert.AreEqual(entity.FixedValueNumeric.Value, deserializedBaseEntityUS.FixedValueNumeric.Value);
            Assert.AreEqual(entity.FixedValueText, deserializedBaseEntityUS.FixedValueText);
            Assert.AreEqual(entity.FixedValueDateTime.Value, deserializedBaseEntityUS.FixedValueDateTime.Value);
        }
    }
}
