-- Reference data and one sample member (matrícula 1001, CPF 529.982.247-25, born 15/03/1970).
INSERT INTO saturno.unidade (codigo, nome) VALUES
 ('AC','Acre'),('AL','Alagoas'),('AP','Amapá'),('AM','Amazonas'),('BA','Bahia'),('CE','Ceará'),
 ('DF','Distrito Federal'),('ES','Espírito Santo'),('GO','Goiás'),('MA','Maranhão'),('MT','Mato Grosso'),
 ('MS','Mato Grosso do Sul'),('MG','Minas Gerais'),('PA','Pará'),('PB','Paraíba'),('PR','Paraná'),
 ('PE','Pernambuco'),('PI','Piauí'),('RJ','Rio de Janeiro'),('RN','Rio Grande do Norte'),
 ('RS','Rio Grande do Sul'),('RO','Rondônia'),('RR','Roraima'),('SC','Santa Catarina'),('SP','São Paulo'),
 ('SE','Sergipe'),('TO','Tocantins');

INSERT INTO saturno.cidade (codigo, nome, uf) VALUES
 (1,'Rio Branco','AC'),(2,'Maceió','AL'),(3,'Macapá','AP'),(4,'Manaus','AM'),(5,'Salvador','BA'),
 (6,'Fortaleza','CE'),(7,'Brasília','DF'),(8,'Vitória','ES'),(9,'Goiânia','GO'),(10,'São Luís','MA'),
 (11,'Cuiabá','MT'),(12,'Campo Grande','MS'),(13,'Belo Horizonte','MG'),(14,'Belém','PA'),
 (15,'João Pessoa','PB'),(16,'Curitiba','PR'),(17,'Recife','PE'),(18,'Teresina','PI'),
 (19,'Rio de Janeiro','RJ'),(20,'Natal','RN'),(21,'Porto Alegre','RS'),(22,'Porto Velho','RO'),
 (23,'Boa Vista','RR'),(24,'Florianópolis','SC'),(25,'São Paulo','SP'),(26,'Aracaju','SE'),(27,'Palmas','TO');

INSERT INTO saturno.lotacao (codigo, nome) VALUES
 ('10','Sede Administrativa'),('20','Regional Norte'),('30','Regional Sul'),('40','Escritório Local Centro');

INSERT INTO saturno.associado (matricula, cpf, data_nascimento, nome, cod_uregi) VALUES
 ('1001','52998224725','1970-03-15','Maria da Silva Souza','10');

INSERT INTO saturno.endereco (matricula, logradouro, num_logradouro, compl_logradouro, bairro, cod_cidade, cep, ponto_referencia) VALUES
 ('1001','Rua das Acácias','120','Apto 301','Centro',7,'70040010','Próximo à praça');

INSERT INTO saturno.telefone (matricula, tipo, ddd, numero) VALUES
 ('1001','1','61','33214567'),('1001','2','61','998761234');

INSERT INTO saturno.email (matricula, email) VALUES ('1001','maria.souza@exemplo.com.br');

INSERT INTO tethys.fundo (codigo, nome, taxa_fqm, taxa_mensal, margem_consignavel) VALUES
 (1,'Fundo de Empréstimo I',0.0200,0.0150,0.30),(2,'Fundo de Empréstimo II',0.0250,0.0120,0.30);
INSERT INTO tethys.tr (competencia, taxa) VALUES ('202510',0.1702),('202511',0.1738);

INSERT INTO tethys.associado (matricula, cpf, data_nascimento, nome, salario, simular_emprestimo) VALUES
 ('1001','52998224725','1970-03-15','Maria da Silva Souza',8500.00,true);

INSERT INTO tethys.associado_fundo (matricula, fundo) VALUES ('1001',1),('1001',2);

-- Health plan of member 1001: titular and one dependant, usage in 11/2025, charges paid through 2025 and two open ones.
UPDATE saturno.associado SET operadora = 'CERES' WHERE matricula = '1001';
INSERT INTO saturno.beneficiario (codigo_cartao, matricula, nome, cpf, tipo, data_nascimento, mensalidade) VALUES
 ('1001000','1001','Maria da Silva Souza','52998224725',1,'1970-03-15',420.00),
 ('1001001','1001','Pedro Souza','11144477735',2,'2010-05-12',210.00);
INSERT INTO saturno.utilizacao (codigo_cartao, competencia, realizacao, executante, codigo_servico, descricao_servico, valor, perc_part) VALUES
 ('1001000','202511','2025-11-04','Clínica Vida Plena',10101012,'Consulta em consultório',150.00,20.00),
 ('1001001','202511','2025-11-18','Laboratório Central',40304361,'Hemograma completo',80.00,30.00);
INSERT INTO saturno.cobranca (documento, matricula, competencia, vencimento, pagamento, taxa_unimed, coparticipacao, odontologia, seguro_vida)
 SELECT to_char(make_date(2025, m, 1), 'YYYYMM') || '1001', '1001', to_char(make_date(2025, m, 1), 'YYYYMM'),
        make_date(2025, m, 10), make_date(2025, m, 8), 35.00, CASE m WHEN 11 THEN 54.00 ELSE 0 END, 29.90, 15.00
 FROM generate_series(1, 12) m;
INSERT INTO saturno.cobranca (documento, matricula, competencia, vencimento, pagamento, taxa_unimed, coparticipacao, odontologia, seguro_vida) VALUES
 ('2026111001','1001','202611','2026-11-10',NULL,35.00,0,29.90,15.00),
 ('2026121001','1001','202612','2026-12-10',NULL,35.00,0,29.90,15.00);

-- Loans of member 1001: fund 1, granted 06/2024 and paid off in 2025; fund 2, granted 03/2025 and open.
INSERT INTO tethys.emprestimo (numero, matricula, fundo, data_concessao, valor_concedido, status, taxas, num_parcelas, valor_parcela) VALUES
 (501,'1001',1,'2024-06-10',6000.00,2,60.00,12,550.08),
 (502,'1001',2,'2025-03-05',10000.00,1,100.00,24,499.24);
INSERT INTO tethys.parcela (emprestimo, numero, vencimento, pagamento, amortizacao, juros)
 SELECT 501, n, (date '2024-06-10' + n * interval '1 month')::date, (date '2024-06-10' + n * interval '1 month')::date,
        500.00, 50.08 FROM generate_series(1, 12) n;
INSERT INTO tethys.parcela (emprestimo, numero, vencimento, pagamento, amortizacao, juros)
 SELECT 502, n, (date '2025-03-05' + n * interval '1 month')::date,
        CASE WHEN n <= 9 THEN (date '2025-03-05' + n * interval '1 month')::date END,
        416.67, 82.57 FROM generate_series(1, 24) n;
