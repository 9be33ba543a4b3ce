-- Back offices of the Belrevex fund: Saturno (health plan) and Tethys (loans).
CREATE SCHEMA saturno;
CREATE SCHEMA tethys;

CREATE TABLE saturno.unidade (
    codigo char(2) PRIMARY KEY,
    nome   varchar(40) NOT NULL
);

CREATE TABLE saturno.cidade (
    codigo integer PRIMARY KEY,
    nome   varchar(60) NOT NULL,
    uf     char(2) NOT NULL REFERENCES saturno.unidade
);

CREATE TABLE saturno.lotacao (
    codigo varchar(10) PRIMARY KEY,
    nome   varchar(80) NOT NULL
);

CREATE TABLE saturno.associado (
    matricula       varchar(20) PRIMARY KEY,
    cpf             char(11) NOT NULL,
    data_nascimento date NOT NULL,
    nome            varchar(100) NOT NULL,
    cod_uregi       varchar(10) REFERENCES saturno.lotacao,
    operadora       varchar(10) NOT NULL DEFAULT 'DEMAIS' CHECK (operadora IN ('CERES', 'EMATER', 'DEMAIS'))
);

CREATE TABLE saturno.endereco (
    seq              serial PRIMARY KEY,
    matricula        varchar(20) NOT NULL REFERENCES saturno.associado,
    logradouro       varchar(100) NOT NULL,
    num_logradouro   varchar(10),
    compl_logradouro varchar(50),
    bairro           varchar(60),
    cod_cidade       integer REFERENCES saturno.cidade,
    cep              varchar(9),
    ponto_referencia varchar(100)
);

CREATE TABLE saturno.telefone (
    matricula varchar(20) NOT NULL REFERENCES saturno.associado,
    tipo      char(1) NOT NULL,
    ddd       varchar(3) NOT NULL,
    numero    varchar(12) NOT NULL,
    PRIMARY KEY (matricula, ddd, numero)
);

CREATE TABLE saturno.email (
    matricula varchar(20) NOT NULL REFERENCES saturno.associado,
    email     varchar(100) NOT NULL,
    PRIMARY KEY (matricula, email)
);

-- Titular (tipo 1) and dependants (tipo 2) of the health plan, each with a card and a monthly fee.
CREATE TABLE saturno.beneficiario (
    codigo_cartao   varchar(20) PRIMARY KEY,
    matricula       varchar(20) NOT NULL REFERENCES saturno.associado,
    nome            varchar(100) NOT NULL,
    cpf             char(11),
    tipo            smallint NOT NULL CHECK (tipo IN (1, 2)),
    data_nascimento date NOT NULL,
    mensalidade     numeric(10,2) NOT NULL
);

-- Usage events; the member pays perc_part percent of valor.
CREATE TABLE saturno.utilizacao (
    evento            serial PRIMARY KEY,
    codigo_cartao     varchar(20) NOT NULL REFERENCES saturno.beneficiario,
    competencia       char(6) NOT NULL,
    realizacao        date NOT NULL,
    executante        varchar(100) NOT NULL,
    codigo_servico    bigint NOT NULL,
    descricao_servico varchar(100) NOT NULL,
    valor             numeric(10,2) NOT NULL,
    perc_part         numeric(5,2) NOT NULL
);

-- Monthly charge of a member: the beneficiaries' fees plus the items below; open while pagamento is null.
CREATE TABLE saturno.cobranca (
    documento      varchar(20) PRIMARY KEY,
    matricula      varchar(20) NOT NULL REFERENCES saturno.associado,
    competencia    char(6) NOT NULL,
    vencimento     date NOT NULL,
    pagamento      date,
    taxa_unimed    numeric(10,2) NOT NULL DEFAULT 0,
    coparticipacao numeric(10,2) NOT NULL DEFAULT 0,
    odontologia    numeric(10,2) NOT NULL DEFAULT 0,
    seguro_vida    numeric(10,2) NOT NULL DEFAULT 0,
    UNIQUE (matricula, competencia)
);

-- A fund's rates: FQM fee over the amount lent, monthly interest, and the share of the net salary
-- that an instalment may take (consignable margin).
CREATE TABLE tethys.fundo (
    codigo             integer PRIMARY KEY,
    nome               varchar(60) NOT NULL,
    taxa_fqm           numeric(6,4) NOT NULL,
    taxa_mensal        numeric(6,4) NOT NULL,
    margem_consignavel numeric(4,2) NOT NULL
);

-- Monthly TR (taxa referencial), in percent.
CREATE TABLE tethys.tr (
    competencia char(6) PRIMARY KEY,
    taxa        numeric(8,4) NOT NULL
);

CREATE TABLE tethys.associado (
    matricula          varchar(20) PRIMARY KEY,
    cpf                char(11) NOT NULL,
    data_nascimento    date NOT NULL,
    nome               varchar(100) NOT NULL,
    salario            numeric(12,2) NOT NULL,
    simular_emprestimo boolean NOT NULL DEFAULT false
);

CREATE TABLE tethys.associado_fundo (
    matricula varchar(20) NOT NULL REFERENCES tethys.associado,
    fundo     integer NOT NULL REFERENCES tethys.fundo,
    PRIMARY KEY (matricula, fundo)
);

CREATE TABLE tethys.emprestimo (
    numero          integer PRIMARY KEY,
    matricula       varchar(20) NOT NULL REFERENCES tethys.associado,
    fundo           integer NOT NULL REFERENCES tethys.fundo,
    data_concessao  date NOT NULL,
    valor_concedido numeric(12,2) NOT NULL,
    status          smallint NOT NULL,  -- 1 ativo, 2 quitado
    taxas           numeric(10,2) NOT NULL,
    num_parcelas    integer NOT NULL,
    valor_parcela   numeric(10,2) NOT NULL
);

-- Instalments of a loan; paid when pagamento is set.
CREATE TABLE tethys.parcela (
    emprestimo  integer NOT NULL REFERENCES tethys.emprestimo,
    numero      integer NOT NULL,
    vencimento  date NOT NULL,
    pagamento   date,
    amortizacao numeric(10,2) NOT NULL,
    juros       numeric(10,2) NOT NULL,
    PRIMARY KEY (emprestimo, numero)
);
