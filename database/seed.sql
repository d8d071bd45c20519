-- The company and the procedure profile catalogs that the services platform tests use.
INSERT INTO entity (id, type, data) VALUES
    (1, 'AlneDex.Entities.Marketplace.References.CompanyRef',
     '<CompanyRef><Id>1</Id><Code>testCompanyLda</Code><Name>Test Company, Lda</Name></CompanyRef>'),
    (2, 'AlneDex.Entities.Marketplace.ProcedureProfile.ProcedureProfileCatalog',
     '<ProcedureProfileCatalog><Id>2</Id><UniqueName>AjusteDireto</UniqueName><CatalogVersion>1</CatalogVersion><State>Active</State></ProcedureProfileCatalog>'),
    (3, 'AlneDex.Entities.Marketplace.ProcedureProfile.ProcedureProfileCatalog',
     '<ProcedureProfileCatalog><Id>3</Id><UniqueName>ConcursoPublico</UniqueName><CatalogVersion>1</CatalogVersion><State>Active</State></ProcedureProfileCatalog>'),
    (4, 'AlneDex.Entities.Marketplace.ProcedureProfile.ProcedureProfileCatalog',
     '<ProcedureProfileCatalog><Id>4</Id><UniqueName>ConsultaPrevia</UniqueName><CatalogVersion>1</CatalogVersion><State>Active</State></ProcedureProfileCatalog>');

SELECT setval('entity_id_seq', 4);
