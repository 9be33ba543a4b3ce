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

INSERT INTO tethys.fundo (codigo, nome) VALUES (1,'Fundo de Empréstimo I'),(2,'Fundo de Empréstimo II');

INSERT INTO tethys.associado (matricula, cpf, data_nascimento, nome, salario, simular_emprestimo) VALUES
 ('1001','52998224725','1970-03-15','Maria da Silva Souza',8500.00,true);

INSERT INTO tethys.associado_fundo (matricula, fundo) VALUES ('1001',1),('1001',2);
